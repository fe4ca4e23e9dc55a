/*
 * Plain data holding a message id, content text, and an ip and port.
 */
using UnityEngine;

public class WebGMJson
{
    public int msgId;
    public string content;
    
    public string ip;
    public string port;
}
