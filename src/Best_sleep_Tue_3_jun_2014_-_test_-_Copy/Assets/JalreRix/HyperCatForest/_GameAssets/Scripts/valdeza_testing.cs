/*
 * Builds a scrollable list under this object when it starts and restores the scroll position that
 * was saved last time. The position lives in a static field, so it carries over to later
 * instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class valdeza_testing : iMonoBehaviour
{
    private static System.Action<float> imf;
    private static System.Action img;

    static float _storedPosition = 0;

	// Use this for initialization
	private void Start ()
    {
        // The callback copies each reported scroll position into the static field that Setup reads
        // below.
        var prefabObj = ListPrefab.Create(transform, (float position) =>
        {
            _storedPosition = position;
        });

        var adapter = new ListViewAdapter();

        // The bound is inclusive, so this adds 31 entries labelled 0 through 30.
        for (int i = 0; i <= 30; ++i)
        {
            adapter.Add(new ScrollMenuOptionWithIcon.Content("List item " + i, MenuIcon.IconType.NONE,
                true, 0), () =>
                {

                });
        }

        prefabObj.Setup(adapter, Core.globalPrefab.ScrollMenuOptionWithIcon, _storedPosition);
	}
}
