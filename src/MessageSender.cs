using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MessageSender : MonoBehaviour
{
    [SerializeField] private TMP_InputField inputField;

    /// <summary>
    /// Whitespace-only input is not sent; otherwise the untrimmed text is sent and the field
    /// cleared.
    /// </summary>
    public void Send()
    {
        if (inputField.text.Trim() != string.Empty)
        {
            Client.Instance.SendMSG(inputField.text);
            inputField.text = string.Empty;
        }
    }
}
