/*
 * Switches between the main and join menus, always opening on main, and starts a connection from
 * the join form.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    [SerializeField] private GameObject mainMenu, joinMenu;
    [SerializeField] private TMP_InputField username, serverIP;
    private void OnEnable()
    {
        ShowMain();
    }

    private void OnDisable()
    {
        
    }

    /// <summary>
    /// The username and address are handed to Client before GameManagerClient.Instance.Connect is
    /// called.
    /// </summary>
    public void Connect()
    {
        Client.Instance.SetUsername(username.text);
        Client.Instance.SetAddress(serverIP.text);
        GameManagerClient.Instance.Connect();
    }

    public void ShowJoin()
    {
        mainMenu.SetActive(false);
        joinMenu.SetActive(true);
    }

    public void ShowMain()
    {
        mainMenu.SetActive(true);
        joinMenu.SetActive(false);
    }
}
