using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using FruitGarden;

/// <summary>
/// Runs in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class TestJson : MonoBehaviour {

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public class TestData {
        /// <summary>
        /// Holds a nested list of item data, as lists within a list.
        /// </summary>
        public List<List<BaseItemData>> testlist;
    }

}
