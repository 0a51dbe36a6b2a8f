/*
 * Each time the object is enabled, logs the world position of every item in scrollList;
 * itemContainers is not read here.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class LevelSelectResetScript : MonoBehaviour
{
    public UIScrollList scrollList;
    public UIListItemContainer[] itemContainers;
    public virtual void Start()
    {
    }

    public virtual void OnEnable()
    {
        for (int I = 0; I < scrollList.Count; I++)
        {
            IUIListObject item = scrollList.GetItem(I);
            Debug.Log(RuntimeServices.op_Addition("item.pos: ", item.transform.position));
        }
    }
}
