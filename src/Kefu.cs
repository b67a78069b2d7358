/*
 * Asks the SDK for the kefu entry and checks its first string. A value of "2" or "3" shows the
 * phone label, and any other value shows a single space.
 */
using UnityEngine;
using UnityEngine.UI;

public class kefu : MonoBehaviour
{
    Text _text;
    private void Awake()
    {
        _text = GetComponent<Text>();
    }
    void Start()
    {
        var v3 = UnityCallSDK.U3dCallSDKReturnString(ADsID.kefu);
        string playEndState = v3[0];
        Debug.Log("state:" + playEndState);
        if (playEndState == "2" || playEndState == "3")
        {
            _text.text = "客服电话：4000000000";
        }
        else
        {
            _text.text = " ";
        }
    }
}
