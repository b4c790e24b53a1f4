/*
 * Shows a damage number over a unit: ShowObject makes the label transparent, StartDamageEffect
 * picks an offset table, sets the value and plays the damageShow clip, and DamageAnimationEnd
 * hides the object again.
 */
using UnityEngine;

public class DamageEffect : EffectObject
{
    public UINumberLabel damageLabel;

    /// <summary>
    /// Ten offsets handed to the label for enemy hits; the player table holds the same values, and
    /// as public fields the two can be edited apart.
    /// </summary>
    public Vector2[] enemyOffset = new Vector2[]{
            new Vector2(0, 0.75f)
            , new Vector2(0.21875f, 0.75f)
            , new Vector2(0.4375f, 0.75f)
            , new Vector2(0.65625f, 0.75f)
            , new Vector2(0, 0.5f)
            , new Vector2(0.21875f, 0.5f)
            , new Vector2(0.4375f, 0.5f)
            , new Vector2(0.65625f, 0.5f)
            , new Vector2(0, 0.25f)
            , new Vector2(0.21875f, 0.25f)
        };

    public Vector2[] playerOffset = new Vector2[]{
            new Vector2(0, 0.75f)
            , new Vector2(0.21875f, 0.75f)
            , new Vector2(0.4375f, 0.75f)
            , new Vector2(0.65625f, 0.75f)
            , new Vector2(0, 0.5f)
            , new Vector2(0.21875f, 0.5f)
            , new Vector2(0.4375f, 0.5f)
            , new Vector2(0.65625f, 0.5f)
            , new Vector2(0, 0.25f)
            , new Vector2(0.21875f, 0.25f)
        };

    public override void ShowObject(endEventListner eventTrigger = null)
    {
        base.ShowObject(eventTrigger);
        // Alpha is cleared after base.ShowObject, so the label starts transparent.
        damageLabel.SetAlpha(0f);
    }
    public void StartDamageEffect(int damage, bool isEnemy = false)
    {

        // Offsets are assigned before SetValue, so the value is laid out with the chosen table.
        damageLabel.offsets = isEnemy ? enemyOffset : playerOffset;
        damageLabel.SetValue(damage);

        GetComponent<Animation>().Play("damageShow");
    }

    public override void HideObject()
    {
        if (!m_isShow) return;
        damageLabel.SetAlpha(0);
        base.HideObject();
    }

    public void DamageAnimationEnd()
    {
        HideObject();
    }
}
