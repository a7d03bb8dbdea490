/*
 * Returns the message of the first entry in the serialized list whose importName contains the
 * given key, or null if no entry matches.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class MenuMsgTextHolder : SingletonMonoBehaviour<MenuMsgTextHolder>
    {
        [SerializeField]
        private MenuMsgTextDataList menuMsgTextList;

        public string GetMsgText(string importName)
        {
            foreach(var msgData in menuMsgTextList.list)
            {
                // This is a substring match, so the key "title" also matches "title_sub", and the
                // earlier entry in the list wins.
                if(msgData.importName.Contains(importName))
                {
                    return msgData.msg;
                }
            }

            return null;
        }
    }
}
