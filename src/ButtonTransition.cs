/*
 * Drives a button's press visuals through its Animator rather than the Button's own transition. On
 * pointer down it fires the m_Pressed trigger and on pointer up the m_Clicked trigger; the trigger
 * names are set in the inspector. Start fills in any reference left empty from the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Button))]
public class ButtonTransition : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private Animator m_Animator;
    [SerializeField]
    private Button m_Button;
    private bool m_IsClicking;

    [SerializeField]
    private string m_Normal = "Normal";
    [SerializeField]
    private string m_Pressed = "Pressed";
    [SerializeField]
    private string m_Clicked = "Clicked";

    void Start()
    {
        if (m_Animator == null)
        {
            m_Animator = GetComponent<Animator>();
        }

        if (m_Button == null)
        {
            m_Button = GetComponent<Button>();
        }

        m_IsClicking = false;
         // Turns off the Button's built-in visual transition so it does not compete with the
         // Animator's states.
         m_Button.transition = Selectable.Transition.None;
       
    }

    void Update()
    {
        
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (m_Animator != null)
        {
            m_Animator.SetTrigger(m_Pressed);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_Animator != null)
        {
            m_Animator.SetTrigger(m_Clicked);
        }
    }
}
