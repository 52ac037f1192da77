/*
 * An ally variant that only accepts hits whose attack color is Princess.
 */
using UnityEngine;

public class FieldAllyPrincess : FieldAlly
{
    #region Overrides
    public override bool CanHit(FieldCharacterColor attackCharacterColor)
    {
        if (attackCharacterColor == FieldCharacterColor.Princess)
        {
            return true;
        }
        return false;
    }
    #endregion
}
