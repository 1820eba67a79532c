using UnityEngine;

public class MBRandomTxtColor : MonoBehaviour {


    private TextMesh _text_mesh;

    void Awake()
    {
        _text_mesh = this.GetComponent<TextMesh>();
    }

	// Use this for initialization
	void Start () {
        // Random.Range with int bounds excludes the max, so idx is always a valid index; an empty
        // colors list would throw on the next line.
        int idx = UnityEngine.Random.Range(0, DataCenter.Instance.colors.Count);
        _text_mesh.color = DataCenter.Instance.colors[idx];
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
