using UnityEngine;

/// <summary>
/// Enter sends the message named in the field upward, on every frame it is pressed.
/// </summary>
public class OnEnterEvent : MonoBehaviour
{

    public string SendMessegeUpwards = "OnEvent";
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            SendMessageUpwards(SendMessegeUpwards);
        }
    }
}
