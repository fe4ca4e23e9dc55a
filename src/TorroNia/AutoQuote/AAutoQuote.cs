/*
 * Declares an empty attribute with no members, so it only marks whatever it decorates.
 */
using System;
using UnityEngine;

namespace TorroNia.AutoQuote
{
    public class AAutoQuote : System.Attribute
    {
        
    }
}
