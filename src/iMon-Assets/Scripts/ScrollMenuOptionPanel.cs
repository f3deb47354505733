/// <summary>
/// Draws the frame behind a menu row and hosts its icon. Setting panelType stores the value and
/// swaps both the panel sprite and the icon border sprite; TYPE_A keeps the defaults, and TYPE_D
/// also switches to the alternate border. SetIcon destroys any icon object it held before, parents
/// the new one under cardIconContainer, and shows the container and border.
/// </summary>
public class ScrollMenuOptionPanel : iMonoBehaviour
{
    public enum PanelType{ TYPE_A, TYPE_B, TYPE_C, TYPE_D };
    private PanelType _panelType;
    public PanelType panelType
    {
        get
        {
            return _panelType;
        }
        set
        {
            _panelType = value;
            string panelSpriteName = "menuOption-TypeA";
            string iconBorderSpriteName = "menuOption-Basic-IconBorder";
            switch(value){
                case PanelType.TYPE_B: 
                    panelSpriteName = "menuOption-TypeB"; 
                    break;
                case PanelType.TYPE_C: 
                    panelSpriteName = "menuOption-TypeC"; 
                    break;
                case PanelType.TYPE_D: 
                    panelSpriteName = "menuOption-TypeD"; 
                    iconBorderSpriteName = "menuOption-Hell-IconBorder"; 
                    break;
            }
            panel_Sprite.SetSprite(panelSpriteName);
            cardIconBorder.SetSprite(iconBorderSpriteName);
        }
    }
    public UnityEngine.GameObject cardIconContainer;
    public tk2dSprite cardIconBorder;
    public tk2dSprite panel_Sprite;

    private UnityEngine.GameObject _iconObject;

    public void SetIcon ( UnityEngine.GameObject go )
    {
        if(_iconObject != null){
            Destroy(_iconObject);
        }
        _iconObject = go;
        // Scale and position are reset after reparenting so the icon sits centred in the container
        // at unit size.
        go.transform.parent = cardIconContainer.transform;
        go.transform.localScale = UnityEngine.Vector3.one;
        go.transform.localPosition = UnityEngine.Vector3.zero;

        cardIconContainer.SetActive(true);
        cardIconBorder.gameObject.SetActive(true);
    }
}
