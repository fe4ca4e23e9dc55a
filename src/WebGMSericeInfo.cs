/*
 * Plain data holding an ip and port, both as strings.
 */
using UnityEngine;

public class WebGMSericeInfo
{
    public string ip;
    public string port;
}
