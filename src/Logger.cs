/*
 * Keeps a rolling log of the latest maxLineCount messages, writes them joined into one text
 * element, and announces each message through OnNewLog.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[DefaultExecutionOrder(-1)]
public class Logger : MonoBehaviour
{
    public static Logger Instance { get; private set; } 

    [SerializeField] private TextMeshProUGUI logTexts;

    [SerializeField] private int maxLineCount = 5;
    [SerializeField] private List<string> logLines = new List<string>();

    public class OnNewLogEventArgs : EventArgs
    {
        public string log;
    }

    public event EventHandler<OnNewLogEventArgs> OnNewLog;

    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
    }

    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        ClearAll();
    }

    public void ClearAll()
    {
        logLines.Clear();

        UpdateLogText();
    }

    public void Log(string logMessage)
    {
        OnNewLog?.Invoke(this, new OnNewLogEventArgs
        {
            log = logMessage
        });
        if(logLines.Count >= maxLineCount)
        {
            logLines.Remove(logLines[0]);
        }
        logLines.Add(logMessage + "\n");

        UpdateLogText();
    }

    /// <summary>
    /// Rebuilds the whole text from every stored line, each already ending in a newline.
    /// </summary>
    private void UpdateLogText()
    {
        string temp = "";
        foreach (var item in logLines)
        {
            temp += item;
        }
        logTexts.text = temp;
    }
}
