/*
 * A spear tuning asset that sets useMoveDuringState in OnEnable each time it loads, so its
 * inherited speed fields always show.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Balancing/Spear")]
/// <summary>
/// Variables de la lance, utilise la vitesse déclarée ici pendant l'état
/// </summary>
public class SpearBalance : Balancing
{
    private void OnEnable()
    {
        useMoveDuringState = true;
    }
}
