/*
 * Scrolls a credits text, lets the mouse wheel and the vertical axis move it, and starts a white
 * fade to the hub once the text rises past 560 or Return/Confirm is held. The fade is requested by
 * setting ConstantScript's shared fade fields.
 */
using System;
using UnityEngine;

[Serializable]
public class CreditsScript : MonoBehaviour
{
    private float holdTime;
    public TextAsset txt;
    public TextMesh txtMesh;

    public virtual void Start()
    {
        txtMesh.text = txt.text;
    }

    public virtual void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y - Input.GetAxis("Mouse ScrollWheel") * (!ConstantScript.vsyncOn ? 30 : 10) * Time.deltaTime * 20, transform.position.z);
        // The 0.2 offset gives a steady rise of 0.2 * 20 = 4 units per second with no input, or
        // -0.8 when holding fully down.
        transform.position = new Vector3(transform.position.x, transform.position.y + Mathf.Clamp(Input.GetAxis("Vertical") + 0.2f, -1, 1) * Time.deltaTime * 20, transform.position.z);
        transform.position = new Vector3(transform.position.x, Mathf.Max(transform.position.y, -30), transform.position.z);
        // Grows by 20 per second while held and resets on release, so leaving needs just over half
        // a second of holding.
        holdTime = !(Input.GetKey(KeyCode.Return) || Input.GetButton("Confirm")) ? 0 : holdTime + Time.deltaTime * 20;
        
        if (holdTime <= 10 && transform.position.y <= 560) return;
        if (ConstantScript.fadeWhiteTime == 0)
        {
            ConstantScript.fadeBlackTime = 0;
            ConstantScript.fadeWhiteTime = (float) Math.PI*100f;
            ConstantScript.loadDone = false;
            ConstantScript.targetLevel = "hub";
        }
    }

    public virtual void Main()
    {
    }
}
