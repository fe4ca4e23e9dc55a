/*
 * Shows a localized string: RefreshText looks up LanguageID through Language.Lang and writes it
 * into the Text on the same object, or logs and stops when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public class LanguageText : BaseMono
    {
        [SerializeField]
        protected int LanguageID = 0;
        public int ID
        {
            get
            {
                return LanguageID;
            }

            // Setting the ID does not update the label; call RefreshText afterwards.
            set
            {
                LanguageID = value;
            }
        }
        protected void MoAwake()
        {
            RefreshText();
        }
        public void RefreshText()
        {
            var text = Language.Lang(LanguageID);
            if (GetComponent<Text>() == null)
            {
                Debug.Log("缺少UILabel组件");
                return;
            }
            GetComponent<Text>().text = text;
        }


    }
}
