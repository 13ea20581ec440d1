/*
 * Extension methods describing item kinds: steps along the Grass-to-Castle chain, spawn weights,
 * category tests, which kinds have sounds or start triggers, and the trigger name for each
 * creation source. The chain steps rely on the ItemKind enum declaring Grass through Castle as
 * consecutive values.
 */
using UnityEngine;

public static class ItemKindHelper
{
    public static ItemKind GetUpgrade(this ItemKind kind)
    {
        // Grass through Mansion step up one value; Castle and kinds outside the chain give None.
        if (kind >= ItemKind.Grass && kind <= ItemKind.Mansion)
            return kind + 1;
        return ItemKind.None;
    }

    public static ItemKind GetDowngrade(this ItemKind kind)
    {
        // Bush through Castle step down one; Grass and kinds outside the chain give None.
        if (kind >= ItemKind.Bush && kind <= ItemKind.Castle)
            return kind - 1;
        return ItemKind.None;
    }

    public static float GetWeight(this ItemKind kind)
    {
        // Kinds without a case weigh 0, including House, Mansion and Castle.
        switch (kind)
        {
            case ItemKind.Grass: return 25f;
            case ItemKind.Bush: return 15f;
            case ItemKind.Tree: return 5f;
            case ItemKind.Hut: return 2f;
            case ItemKind.Bear: return 1f;
            case ItemKind.Crystal: return 1f;
            case ItemKind.Rock: return 1f;
            case ItemKind.Removal: return 1f;
            default: return 0f;
        }
    }

    public static bool IsChocolate(this ItemKind kind)
    {
        return (kind == ItemKind.Chocolate) || (kind == ItemKind.ChocolateOoze);
    }

    public static bool IsJelly(this ItemKind kind)
    {
        return (kind == ItemKind.Jelly) || (kind == ItemKind.Jelly2);
    }

    public static bool CanBeSuper(this ItemKind kind)
    {
        // Grass cannot be super, while Bush through Castle can.
        return (kind >= ItemKind.Bush) && (kind <= ItemKind.Castle);
    }

    public static bool IsPlate(this ItemKind kind)
    {
        switch (kind)
        {
            case ItemKind.Plate: return true;
            default: return false;
        }
    }

    public static bool HasAppearSound(this ItemKind kind)
    {
        switch (kind)
        {
            case ItemKind.Grass:
            case ItemKind.Bush:
            case ItemKind.Tree:
            case ItemKind.Hut:
            case ItemKind.House:
            case ItemKind.Mansion:
            case ItemKind.Castle:
            case ItemKind.Bear:
			case ItemKind.Crystal:
            case ItemKind.Chocolate:
            case ItemKind.DiagonalBear:
			case ItemKind.KnightBear:
            case ItemKind.JumpingBear:
            case ItemKind.ChocolateOoze: return true;
            default: return false;
        }
    }

    public static bool HasDestroySound(this ItemKind kind)
    {
        switch (kind)
        {
            case ItemKind.Rock:
            case ItemKind.Chocolate:
            case ItemKind.Jelly:
            case ItemKind.ChocolateOoze:
            case ItemKind.Jelly2: return true;
            default: return false;
        }
    }

    public static bool NeedAnimationTrigger(this ItemKind kind)
    {
        // AnimationHelper fires no trigger for kinds that return false here.
        switch (kind)
        {
            case ItemKind.Grass:
            case ItemKind.Bush:
            case ItemKind.Tree:
            case ItemKind.Hut:
            case ItemKind.House:
            case ItemKind.Mansion:
            case ItemKind.Castle:
            case ItemKind.Bear:
            case ItemKind.DiagonalBear:
            case ItemKind.Crystal: return true;
            default: return false;
        }
    }

    public static string GetAnimationTrigger(this CreationSource source)
    {
        switch (source)
        {
            case CreationSource.User:
            case CreationSource.Initial: return "Simple Start";
            case CreationSource.Combo: return "Combo Start";
            // Unknown sources are logged and get an empty trigger name.
            default:
                Debug.Log("Bad creation source: " + source);
                return string.Empty;
        }
    }
}
