/*
 * Makes a cheese piece fall and attaches it to the first collider it touches. PlayDown tweens it
 * downward. On the first trigger entry reported by the CheckTrigger, the tween is killed and the
 * piece is reparented to the collider, centred on it and drawn on top.
 */
using UnityEngine;
using DG.Tweening;

public class CreateCheese : MonoBehaviour
{

    public CheckTrigger checkSelf;

    void Start()
    {
        checkSelf.OnTriggerEnterAction += OnCheeseEnterTrigger;
    }

    void Update()
    {

    }

    void OnBecameInvisible()
    {

    }

    //初始化
    public void Init(int id)
    {
        transform.GetComponent<DynamicAsset>().url = "LANVORO1082/MakeFood/Taco/Step3/Cheese/cheese1_" + (id + 1) + ".png";
    }

    //碰撞检测-进入
    private void OnCheeseEnterTrigger(Collider2D coll)
    {
        // The flag is set before anything else, so only the first contact attaches the piece and
        // any later entries are ignored.
        if (!checkSelf.IsOnTriggerEnter)
        {
            checkSelf.IsOnTriggerEnter = true;
            Stop();
            transform.parent = coll.transform;
            transform.localPosition = Vector2.zero;
            transform.SetAsLastSibling();
        }
    }

    // 下落
    public void PlayDown()
    {
        transform.DOLocalMoveY(-500, 1.5f);
    }

    // 停止
    public void Stop()
    {
        transform.DOKill();
    }
}
