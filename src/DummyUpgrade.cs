/*
 * Upgrade asset whose only effect is the base registration and optional FX.
 */
using Sirenix.OdinInspector;
using UnityEngine;
[CreateAssetMenu(menuName = "Upgrade/Nothing")]
public class DummyUpgrade : UpgradeObject
{
}
