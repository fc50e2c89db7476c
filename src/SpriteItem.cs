/*
 * Base for collectible sprites that share size, type and a GunControl reference, which the
 * subclasses call when they are picked up.
 */
using UnityEngine;

/// <summary>
/// coin aliases begin at 0, and end shares 11 with stone, so begin..end spans 0 to 11.
/// </summary>
public enum SpriteItemType
{
    begin = 0,
    coin = 0,
    speed,
    bullet,

    coin3,
    coin5,
    coin7,
    coin9,
    bullet1coin9,//1발 + 코인9개
    bullet6,//6발
    speed1coin8,
    line,
    stone,
    end = 11
}

public class SpriteItem : MonoBehaviour
{
    public static GameMgr gameMgr;
    public Vector2 size;

    protected SpriteItem[] childs;

    protected GunControl _gun;
    /// <summary>
    /// The setter pushes the gun to every cached SpriteItem. childs is filled only on the first
    /// set, from this object and its active children, so children added later keep their old gun.
    /// </summary>
    public GunControl gun
    {
        get { return _gun; }
        set
        {
            _gun = value;
            if(childs == null)
            {
                childs = transform.GetComponentsInChildren<SpriteItem>();
            }

            foreach (var it in childs)
            {
                it._gun = value;
            }

        }
    }

    public SpriteItemType m_type;

    private readonly object staticGameobj;
}
