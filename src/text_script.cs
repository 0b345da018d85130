using UnityEngine;

/// <summary>
/// Puts this text's mesh in the "wall" sorting layer on load.
/// </summary>
public class text_script : MonoBehaviour {

	void Awake () {

        GetComponent<MeshRenderer>().sortingLayerName = "wall";


    }
}
