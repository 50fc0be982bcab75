/*
 * Applies the chosen friction material to every basic coin on the field by walking ItemStorage's
 * collectables and skipping any item that isn't a Coin.
 */
using UnityEngine;

public class CoinFriction : Friction
{
    void Awake()
    {
	}

    protected override void set_physic_material(PhysicMaterial physic_material)
    {
        foreach (var item in MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField)
        {
            if (item.SystemId == "Coin" && item.GroupId == "Basic")
            {
                Coin coin = item as Coin;
                if (coin != null)
                {
                    coin.set_collider_physic_material(physic_material);
                }
            }
        }
    }
}
