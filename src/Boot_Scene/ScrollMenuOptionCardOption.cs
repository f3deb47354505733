/*
 * Builds a card-info menu option from its prefab, gives it a text title, and attaches an optional
 * tap callback.
 */
using System;
using UnityEngine;

public class ScrollMenuOptionCardOption : ScrollMenuOptionBasic {

    public static ScrollMenuOptionCardOption Create(string text, Action action) {
        var option = (MonoBehaviour.Instantiate(Core.globalPrefab.CardInfoOption, new Vector3(9999f, 9999f, 9999f), Quaternion.identity) as GameObject).GetComponent<ScrollMenuOptionCardOption>();
        // A string-only Content picks the optional-argument overload, so the option gets iconIndex
        // -1, no special flag and no badge.
        option.Init(new ScrollMenuOptionBasic.Content(text));
        // A null action attaches no tap handler at all.
        if (action != null) {
            option.onTap += () => {
                action();
            };
        }
        return option;
    }
}
