using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Copies this text into the child every frame so the outline copy always matches.
/// </summary>
public class TextMeshOutLine : MonoBehaviour
{
    private TextMesh textMesh;
    public Transform child;
    private TextMesh textMeshChild;
    // Start is called before the first frame update
    void Start()
    {
        textMesh = GetComponent<TextMesh>();
        textMeshChild = child.GetComponent<TextMesh>();
    }

    // Update is called once per frame
    void Update()
    {
        textMeshChild.text = textMesh.text;
    }
}
