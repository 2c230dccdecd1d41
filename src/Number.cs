using UnityEngine;

public class Number : MonoBehaviour {

    public int number;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Keeps the stored value and the shown TextMesh text in step.
    /// </summary>
    public void SetNumber(int number)
    {
        this.number = number;
        gameObject.GetComponent<TextMesh>().text = number.ToString();
    }
}
