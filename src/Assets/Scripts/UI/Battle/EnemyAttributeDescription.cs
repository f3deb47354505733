/*
 * Shows a pop-up with an enemy's name and element icon while a touch is held, adding a localized
 * description for enemies that have enemyAttribute data. Start builds the widgets once into static
 * fields: a large and a small background, the icon, the name and the description text, with the
 * last three grouped under contentParentT. Display records the enemy and starts ActualDisplay,
 * which fills and sizes the box after a delay. MyUpdate, hooked into UpdateControl, hides the box
 * when the only touch ends, and the enemy's death hides it after one second. Start must run before
 * Display, since every static it uses is set there.
 */
using UnityEngine;
using System.Collections;

public class EnemyAttributeDescription : MonoBehaviour
{
    static Icon elementKIcon;
    static Renderer elementIconR;
    static Transform elementIconT = null;
    static TextMesh _monsterNameTKText;
    static Renderer _monsterNameR;
    static Transform monsterNameT;
    static TextContent _descriptionTextContent;
    static TextMesh _descriptionTKText;
    static Transform descriptionTextT;
    static DialogBoxItem dialogBoxItem;
    /// <summary>
    /// canDisplay is set by the first Display and cleared by UnDisplay; displayed records whether
    /// the box has been faded in, so UnDisplay only fades out a box that is shown.
    /// </summary>
    static bool displayed, canDisplay;
    static EnemyInstance enemyInstance;
    static Transform backgroundT;
    static tk2dSlicedSprite backgroundTK;
    static Transform smallerBackgroundT;
    static Vector3 dialogPos_WithBoss, dialogPos_WithOutBoss;
    static Transform contentParentT;
    static Vector3 oriContentParentLocalPos;
    /// <summary>
    /// Distance from the big box's top down to contentParentT, kept when the box is resized.
    /// </summary>
    static float contentParent_boxTop_yDisplacement;

    void Start()
    {
        float fontSize = 0.045f;
        float subFontSize = 0.04f;
        dialogBoxItem = new DialogBoxItem();
        /// ---
        GUILibObject.currentGUILayer = 27;
        GUILib.beginGroup(0.1f, 0.55f, 0.8f, 0.35f);
        /// box
        dialogBoxItem.myT[dialogBoxItem.myTCounter] = GUILib.addGO(0.0f, -0.045f, 1f, 1f, Instantiate(AssetBank.skillInfoBoxT) as Transform);
        // The big box fills myT slot 0, and slots 1, 2 and 3 take the icon, name and description
        // below; ActualDisplay swaps slot 0 between the two boxes.
        backgroundT = dialogBoxItem.myT[dialogBoxItem.myTCounter];
        backgroundTK = backgroundT.GetComponent<tk2dSlicedSprite>();
        dialogPos_WithBoss = backgroundT.position;
        backgroundT.renderer.material.shader = ShaderLib.normalShader;
        backgroundT.renderer.material.color = new Color(1f, 1f, 1f, 230f/255f);
        smallerBackgroundT = GUILib.addGO(0.0f, -0.0425f, 1f, 0.4f, Instantiate(AssetBank.skillInfoBoxT2) as Transform);
        smallerBackgroundT.renderer.enabled = false;
        smallerBackgroundT.renderer.material.shader = ShaderLib.normalShader;
        // The small box's position moved down 1.3 units is where the whole dialog goes for enemies
        // without a description.
        dialogPos_WithOutBoss = smallerBackgroundT.position + new Vector3(0, -1.3f, 0);
        dialogBoxItem.myTCounter += 1;
        /// element icon
        elementKIcon = Icon.Create().SetPresetScale(IconPresetScaleType.GAMEPLAY_BOSSDESCRIPION);
        elementIconR = elementKIcon.iconRenderer;
        elementIconR.material.shader = ShaderLib.normalShader;
        dialogBoxItem.myT[dialogBoxItem.myTCounter] = elementKIcon.transform;
        elementIconT = dialogBoxItem.myT[dialogBoxItem.myTCounter++];
        // The icon's z is one less than that of the entry two slots back, the big box.
        elementIconT.position = new Vector3(elementIconT.position.x, -3.605844f, dialogBoxItem.myT[dialogBoxItem.myTCounter - 2].position.z - 1f);
        
        monsterNameT = GUILib.addText(0.1f, 0.1f, 0.8f, 1.0f, "Monster Name", fontSize, TextAnchor.UpperCenter);
        dialogBoxItem.myT[dialogBoxItem.myTCounter++] = monsterNameT;
        GUILibObject.tmpT.position = new Vector3(GUILibObject.tmpT.position.x, GUILibObject.tmpT.position.y, GUILibObject.tmpT.position.z - 0.1f);
        _monsterNameTKText = GUILibObject.tmpTextMesh;
        _monsterNameR = GUILibObject.tmpR;
        descriptionTextT = GUILib.addText(0.1f, 0.27f, 1.0f, 1.0f, "11111111", subFontSize, TextAnchor.UpperLeft);
        dialogBoxItem.myT[dialogBoxItem.myTCounter++] = descriptionTextT;
        _descriptionTKText = GUILibObject.tmpTextMesh;
        _descriptionTextContent = _descriptionTKText.gameObject.AddComponent<TextContent>();
        // Description lines wrap at 64% of the GUI width.
        _descriptionTextContent.lineLength = (GUILibObject.width * 0.64f);
        _descriptionTextContent.autoLineBreak = true;

        dialogBoxItem.finishCreation(false);
        /// Set parent
        contentParentT = new GameObject().transform;
        elementIconT.parent = contentParentT;
        monsterNameT.parent = contentParentT;
        descriptionTextT.parent = contentParentT;
        contentParentT.parent = dialogBoxItem.parentT;
        // Content position recorded after parenting; it is restored whenever the small box is
        // used.
        oriContentParentLocalPos = contentParentT.localPosition;
        // The box top is its local y plus half its rendered height; subtracting the content y
        // gives the gap.
        contentParent_boxTop_yDisplacement = backgroundT.localPosition.y + backgroundT.renderer.bounds.extents.y - oriContentParentLocalPos.y;
        smallerBackgroundT.parent = dialogBoxItem.parentT;
        GUILib.endGroup();
    }

    /// <summary>
    /// The first call after UnDisplay waits 0.15 s before showing, so a short tap ends first and
    /// shows nothing; later calls while canDisplay is still set show at once. Each call adds
    /// MyUpdate to UpdateControl.myEvent and UnDisplayWithWait to the enemy's dieEvent.
    /// </summary>
    public static void Display(EnemyInstance enemyInstance)
    {
        EnemyAttributeDescription.enemyInstance = enemyInstance;
        if (!canDisplay)
        {
            canDisplay = true;
            CoroutineControl.instance.StartCoroutine(ActualDisplay(0.15f));
        }
        else
            CoroutineControl.instance.StartCoroutine(ActualDisplay(0f));
        UpdateControl.myEvent += MyUpdate;
        enemyInstance.dieEvent += UnDisplayWithWait;
    }

    public static IEnumerator ActualDisplay(float time)
    {
        yield return new WaitForSeconds(time);
        // After the wait the box shows only if it was not cancelled, a finger is still down, and
        // the enemy has data and HP above zero.
        if (canDisplay && Input.touchCount > 0 && enemyInstance.mData != null && enemyInstance.mData.mCurrentHP > 0)
        {
            displayed = true;
            _monsterNameTKText.text = enemyInstance.mData.mData.name;
            // The icon's x is half the screen minus half the name's width minus 4.6% of the width,
            // which puts it just left of the centred name.
            elementIconT.position = new Vector3(GUILibObject.width / 2f - _monsterNameR.bounds.size.x / 2f - 0.046f * GUILibObject.width, elementIconT.position.y, elementIconT.position.z);
            // Elements 1 to 5 each pick an icon; any other value keeps the previous icon.
            switch(enemyInstance.mData.mElement)
            {
                case 1:
                    elementKIcon.SetIcon(IconIndex.ICON034);
                    break;
                case 2:
                    elementKIcon.SetIcon(IconIndex.ICON033);
                    break;
                case 3:
                    elementKIcon.SetIcon(IconIndex.ICON035);
                    break;
                case 4:
                    elementKIcon.SetIcon(IconIndex.ICON032);
                    break;
                case 5:
                    elementKIcon.SetIcon(IconIndex.ICON036);
                    break;
            }
            elementIconR.material.shader = ShaderLib.normalShader;
            // Slot 2 of myR gets the element colour; in myT that slot holds the name.
            dialogBoxItem.myR[2].material.color = Element.ELEMENTCOLOR[enemyInstance.mData.mElement];
            if (enemyInstance.mData.enemyAttribute != null)  /// is boss/have description
            {
                dialogBoxItem.myT[0] = backgroundT;
                dialogBoxItem.myR[0] = backgroundT.renderer;
                dialogBoxItem.parentT.position = dialogPos_WithBoss;
                // The description key is BOSS_DESC_ followed by the characteristic's integer
                // value.
                _descriptionTextContent.Text = Locale.t("BOSS_DESC_" + (int)enemyInstance.mData.mData.characteristic);
                _descriptionTextContent.Commit();
                /// change size
                backgroundT.localScale = new Vector3(1.28128f, 1f, 1f);
                float descTextHeight = _descriptionTextContent.renderer.bounds.size.y;
                // The box height grows with the text: a description 0.3 units tall gives 180 + 0.3
                // * 640 / 3 = 244.
                backgroundTK.dimensions = new Vector2(500f, 180f + (descTextHeight * 640f / 3f));
                // Moves the content so it sits contentParent_boxTop_yDisplacement below the
                // resized box's top, as it did at creation.
                contentParentT.localPosition = new Vector3(contentParentT.localPosition.x, backgroundT.localPosition.y + backgroundT.renderer.bounds.extents.y - contentParent_boxTop_yDisplacement, contentParentT.localPosition.z);
            }
            else   /// normal flavor text
            {
                dialogBoxItem.myT[0] = smallerBackgroundT;
                dialogBoxItem.myR[0] = smallerBackgroundT.renderer;
                dialogBoxItem.parentT.position = dialogPos_WithOutBoss;
                contentParentT.localPosition = oriContentParentLocalPos;
                // Clears any description left from a previous enemy.
                _descriptionTextContent.Text = string.Empty;
                _descriptionTextContent.Commit();
            }
            dialogBoxItem.Activate_Alpha();
        }
    }

    /// <summary>
    /// Hooked to the enemy's dieEvent; it hides the box one second after the death.
    /// </summary>
    public static void UnDisplayWithWait()
    {
        CoroutineControl.instance.StartCoroutine(UnDisplayWithWait2());
    }

    public static IEnumerator UnDisplayWithWait2()
    {
        yield return new WaitForSeconds(1f);
        UnDisplay();
    }

    public static void UnDisplay()
    {
        if (displayed)
        {
            dialogBoxItem.DeActivate_Alpha();
            displayed = false;
        }
        // Clearing canDisplay also keeps a pending ActualDisplay from showing, and it makes the
        // next Display wait again.
        canDisplay = false;
        UpdateControl.myEvent -= MyUpdate;
    }

    static void MyUpdate()
    {
        // This only reacts when exactly one finger is on screen, so lifting one of several fingers
        // leaves the box up.
        if (Input.touchCount == 1)
        {
            if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
                UnDisplay();
        }
    }
}
