/*
 * Sets this GameObject's UISprite sprite name to each string value the base binding passes to
 * trigger_binding.
 */
using UnityEngine;

public class ValueSpriteBinding : ValueStringBinding
{
    UISprite m_sprite;

    public override void Awake()
    {
        base.Awake();

        m_sprite = gameObject.GetComponent<UISprite>();
    }

    protected override void trigger_binding(GameObject game_object, string new_value)
    {
        // Skipped when no UISprite was found.
        if (m_sprite == null)
            return;

        m_sprite.spriteName = new_value;
    }
} // end of class ValueSpriteBinding
