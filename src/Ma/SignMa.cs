/*
 * Declares an empty logic singleton that only has a private constructor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ma
{
    public class SignMa : BaseLogicMa<SignMa>
    {
        private SignMa()
        {

        }
    }
}
