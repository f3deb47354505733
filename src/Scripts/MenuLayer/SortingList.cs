/*
 * Builds and shows a pop-up list of sorting options over a dimming overlay, reached through a
 * static instance set in Awake. Setup replaces the container's buttons with one per Option,
 * stacked downward and all widened to the longest label, then hides them. Prompt toggles the list:
 * if it is shown it dismisses it; otherwise it reactivates the buttons, slides the container in,
 * fades the overlay to 0.7 and can show InventoryFilter. Dismiss slides the list out, fades the
 * overlay to 0, and hides the buttons once the exit finishes before running onComplete. Tapping an
 * option runs its action and then dismisses.
 */
using UnityEngine;
using System.Collections.Generic;
using TOS;

public class SortingOptions : iMonoBehaviour
{
    /// <summary>
    /// One list entry; marginBottom adds extra gap below it.
    /// </summary>
    public class Option
    {
        public System.Action action;
        public string title;
        public float marginBottom;
        public Option(string title, System.Action action, float marginBottom = 0)
        {
            this.title = title;
            this.action = action;
            this.marginBottom = marginBottom;
        }
    }

    /// <summary>
    /// Set in Awake. Setup uses it unchecked, while Prompt, Dismiss and DestoryList return early
    /// when it is null.
    /// </summary>
    public static SortingOptions _instance;
    public ContainerObject optionsContainer_CO;
    public tk2dSprite sortingOverlay_Sprite;

    bool _isShown = false;
    public static bool isShown
    {
        get
        {
            if (_instance == null)
                return false;
            return _instance._isShown;
        }
    }

    List<SortingOptionButton> sortingOptionButtons;
    float defaultPadding = 5;
    float itemSize = 60;

    public void Awake()
    {
        _instance = this;

        sortingOverlay_Sprite.gameObject.SetActive(false);
    }

    public static void Setup(List<Option> options)
    {
        _instance._Setup(options);
    }

    void _Setup(List<Option> options)
    {
        optionsContainer_CO.gameObject.SetActive(true);

        optionsContainer_CO.ForceOut(0);

        // try reset first
        foreach (Transform child in optionsContainer_CO.transform)
        {
            // Destroy takes effect at the end of the frame, so these old children are still
            // present for the deactivation loop at the end of this method.
            Destroy(child.gameObject);
        }

        float position = 0;
        float maxLength = 0;

        sortingOptionButtons = new List<SortingOptionButton>();

        foreach (Option _o in options)
        {
            // Each delegate captures its own local copy of the option rather than the loop
            // variable.
            Option option = _o;
            SortingOptionButton sortingOptionButtonGO = ResourcesManager.PrefabLoader.Load<SortingOptionButton>(ResourcesManager.PrefabLoader.ID.SortingOptionButton_Prefab, null);

            sortingOptionButtonGO.transform.parent = optionsContainer_CO.transform;
            sortingOptionButtonGO.transform.localScale = new Vector3(1f, 1f, 1f);
            sortingOptionButtonGO.transform.localPosition = new Vector3(0, position, 0);

            // Init returns the button's width; the widest is kept so all buttons can match it.
            maxLength = Mathf.Max(maxLength, sortingOptionButtonGO.Init(option.title, delegate ()
            {
                if (option != null)
                {
                    option.action();
                }

                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                Dismiss();
            }));

            // Each entry sits itemSize plus padding plus its margin below the previous one, for
            // example at y 0, -65 and, after a margin of 10, -140.
            position -= itemSize + defaultPadding + option.marginBottom;

            sortingOptionButtons.Add(sortingOptionButtonGO);
        }

        sortingOptionButtons.ForEach((SortingOptionButton sortingOptionButton) =>
        {
            sortingOptionButton.SetWidth(maxLength);
        });

        // Buttons stay hidden until Prompt shows them.
        foreach (Transform child in _instance.optionsContainer_CO.transform)
        {
            child.gameObject.SetActive(false);
        }
    }


    public static void Prompt(bool showFilter = false, System.Action onUpdateList = null, System.Action onComplete = null)
    {
        if (_instance == null)
        {
            return;
        }

        // Activated before the toggle test; when the list is already shown, Dismiss deactivates it
        // again at once.
        _instance.sortingOverlay_Sprite.gameObject.SetActive(true);
        _instance.optionsContainer_CO.gameObject.SetActive(true);

        if (_instance._isShown)
        {
            Dismiss(onComplete);
        }
        else
        {
            foreach (Transform child in _instance.optionsContainer_CO.transform)
            {
                child.gameObject.SetActive(true);
            }

            _instance._isShown = true;

            _instance.optionsContainer_CO.OnEnter(onComplete);
            // Fading from the current alpha avoids a jump when a fade is interrupted.
            _instance._SetOverlay(_instance.sortingOverlay_Sprite.color.a, 0.7f);

            if (showFilter)
            {
                InventoryFilter.Show(() =>
                {
                    // onUpdateList is called without a null check, so callers passing showFilter
                    // true must supply it.
                    onUpdateList();
                }, () =>
                {
                    Dismiss(onComplete);
                });
            }
        }

    }

    public static void Dismiss(System.Action onComplete = null)
    {
        if (_instance == null)
        {
            return;
        }

        _instance.sortingOverlay_Sprite.gameObject.SetActive(false);

        if (_instance._isShown)
        {
            _instance._isShown = false;

            InventoryFilter.Dismiss();
            _instance.optionsContainer_CO.OnExit(()=>{
                foreach (Transform child in _instance.optionsContainer_CO.transform)
                {
                    child.gameObject.SetActive(false);
                }

                if(onComplete != null){
                    onComplete();
                }
            });

        	_instance._SetOverlay(_instance.sortingOverlay_Sprite.color.a, 0.0f);
        }
        else if (onComplete != null)
        {
            onComplete();
        }
    }

    public static void DestoryList()
    {
        if (_instance == null)
        {
            return;
        }

        // try reset first
        foreach (Transform child in _instance.optionsContainer_CO.transform)
        {
            Destroy(child.gameObject);
        }

        _instance.optionsContainer_CO.gameObject.SetActive(false);
    }

    void _SetOverlay(float floatAlpha, float toAlpha)
    {
        // Stopping the previous fade keeps two tweens from writing the alpha at once.
        iTween.Stop(sortingOverlay_Sprite.gameObject);
		
		sortingOverlay_Sprite.renderer.enabled = true;

        iTween.ValueTo(sortingOverlay_Sprite.gameObject, iTween.Hash(
             "from", floatAlpha,
             "to", toAlpha,
             "time", 0.2f,
             "onupdate", (System.Action<object>)((newVal) =>
             {
                 sortingOverlay_Sprite.color = new Color(1, 1, 1, (float)newVal);
             }),
             "oncomplete", (System.Action<object>)((newVal) =>
             {
                // The overlay is fully switched off only after a fade that ends at 0.
                if(toAlpha == 0){
                    sortingOverlay_Sprite.renderer.enabled = false;
                    sortingOverlay_Sprite.gameObject.SetActive(false);
                }
             })
         ));
    }
}
