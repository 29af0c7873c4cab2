/*
 * Clears the board and panels through GameManagerClient.Reset each time this object is enabled.
 */
using UnityEngine;
using TMPro;


public class GameSceneController : MonoBehaviour
{
    private void OnEnable()
    {        
        GameManagerClient.Instance.Reset();
    }    

    private void OnDisable()
    {   

    }
}
