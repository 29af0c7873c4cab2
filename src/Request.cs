/*
 * Serializable message envelope; JsonUtility writes its two public fields as the JSON object
 * Client sends and parses.
 */
using UnityEngine;

[System.Serializable]
public class Request
{
    public string requestType;
    public string message;

    public Request(string requestType, string message)
    {
        this.requestType = requestType;
        this.message = message;
    }

    public override string ToString()
    {
        return requestType + ":" + message;
    }
}
