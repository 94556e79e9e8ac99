using UnityEngine;

public class Fondo : MonoBehaviour
{
    public Sprite[] sp;
    private SpriteRenderer spr;
    private int i;
    // Start is called before the first frame update
    void Start()
    {
        spr = GetComponent<SpriteRenderer>();
        // Range with int bounds excludes the maximum, so any index into sp can be picked; sp must
        // not be empty.
        i = Random.Range(0, sp.Length);
        spr.sprite = sp[i];
    }
}
