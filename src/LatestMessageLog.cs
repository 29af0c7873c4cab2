/*
 * Shows only the most recent Logger message, following OnNewLog while enabled and blanking the
 * text when disabled.
 */
using TMPro;
using UnityEngine;

public class LatestMessageLog : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI logText;

    private void OnEnable()
    {
        Logger.Instance.OnNewLog += Instance_OnNewLog;
    }

    private void OnDisable()
    {
        Logger.Instance.OnNewLog -= Instance_OnNewLog;
        logText.text = "";
    }

    private void Instance_OnNewLog(object sender, Logger.OnNewLogEventArgs e)
    {
        logText.text = e.log;
    }
}
