using UnityEngine;

// The evolve animation: the food cards fly into the monster under a column of light, or (final evolution) the card of the new rarity appears.
public class EvoluteEffect2 : MonoBehaviour {
    public Transform scaleBaseMonster_T;
    public GameObject monster_GO;
    public Renderer light_R;
    public GameObject evoulteCard_GO;
    public GameObject[] food_GOs;

    private Vector3 _lightScale;
    private float _heigth;
    private int _foodCount;

    // The monster's height in portions: the light column rises with it, up to its full height at 4 portions.
    public float heigth {
        get { return _heigth; }
        set {
            _heigth = value;
            light_R.transform.localScale = new Vector3(_lightScale.x, _lightScale.y * Mathf.Min(value / 4f, 1f), _lightScale.z);
        }
    }

    void Awake() {
        _lightScale = light_R.transform.localScale;
    }

    // Shows as many food slots as the evolution takes cards.
    public void GetFoodData(int foodCount) {
        _foodCount = foodCount;
        for (int i = 0; i < food_GOs.Length; i++) {
            food_GOs[i].SetActive(i < foodCount);
        }
    }

    // Puts each food card icon on its slot, so that it moves with the slot.
    public void Setfood_GORender(CardIcon[] cardIcons) {
        for (int i = 0; i < _foodCount; i++) {
            cardIcons[i].transform.parent = food_GOs[i].transform;
            cardIcons[i].transform.localPosition = Vector3.zero;
        }
    }

    // The card texture holds the rarities in a 3 x 2 grid, as on the dropped cards (CardController).
    public void SetCardRareUv2(int rare, GameObject card_GO) {
        int column = rare > 3 ? rare - 4 : rare - 1;
        float top = rare > 3 ? 0.5f : 1f;
        card_GO.GetComponent<MeshFilter>().mesh.uv = new[] {
            new Vector2(column / 3f, top - 0.5f),
            new Vector2((column + 1) / 3f, top - 0.5f),
            new Vector2(column / 3f, top),
            new Vector2((column + 1) / 3f, top)
        };
    }
}
