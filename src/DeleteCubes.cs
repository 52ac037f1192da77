using UnityEngine;
using System.Collections.Generic;

public class DeleteCubes : MonoBehaviour {
    /// <summary>
    /// These starting lists are always replaced in Start by the cells (5,1) and (5,4). The X and Y
    /// lists pair up by index.
    /// </summary>
    public List<int> deletePositionX = new List<int>{2, 3, 4, 2, 3, 4};
    public List<int> deletePositionY = new List<int>{2, 2, 2, 4, 4, 4};
	// Use this for initialization
	void Start () {
        deletePositionX = new List<int>(){5, 5};
        deletePositionY = new List<int>(){1, 4};
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
