/*
 * On enable, deactivates its own GameObject unless m_LoginActive is set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FBLoginActive : MonoBehaviour
{
    [SerializeField]
    private bool m_LoginActive;

    private void OnEnable()
    {
        gameObject.SetActive(m_LoginActive);
    }

    void Update()
    {

    }
}
