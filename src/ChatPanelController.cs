/*
 * Switches the chat panel between a compact view and an expanded one by swapping which object is
 * active and showing "-" or "+" on the symbol. isExpend records the current view for ToggleExpend.
 */
using UnityEngine;
using TMPro;

public class ChatPanelController : MonoBehaviour
{            
    [SerializeField]
    private TextMeshProUGUI symbol;
    [SerializeField]
    private GameObject simple;
    [SerializeField]
    private GameObject expend;
    [SerializeField]
    private bool isExpend;

    private void OnEnable()
    {

    }

    private void OnDisable()
    {
        // Disabling always falls back to the compact view, so the panel reappears collapsed.
        Hide();
    }

    public void ToggleExpend()
    {
        if(!isExpend)
        {
            Expend();
        }
        else
        {
            Hide();
        }
    }

    private void Expend()
    {
        simple.SetActive(false);
        expend.SetActive(true); 
        symbol.text = "-";   
        
        isExpend = true;
    }

    private void Hide()
    {
        expend.SetActive(false);
        simple.SetActive(true);
        symbol.text = "+";  
       
        isExpend = false;
    }            
}
