/*
 * Picks the sail texture for a non-enemy ship, using the Default texture when no custom sail id is
 * set.
 */
using UnityEngine;
using WelbeVel;

public class Sail : Flag
{
    public override void SetFlag()
    {
        if (characterShip != null)
        {
            // Enemy ships, including allies derived from Enemy, keep their sail unchanged.
            if (!(characterShip is Enemy))
            {
                string id = characterShip.GetSailId();
                if (id == "Default" || string.IsNullOrEmpty(id))
                {
                    mat.mainTexture = Default;
                }
                else
                {
                    mat.mainTexture = Database.Instance.GetFlag(id).Texture;
                }
                rend.material = mat;
            }
        }
    }
}
