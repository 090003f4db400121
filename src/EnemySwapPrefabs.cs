/*
 * Holds inspector-set replacement enemy prefabs, a pair of shield commands and per-type
 * allowed-level integers that each default to 1; the component has no logic, so other code reads
 * these fields.
 */
using UnityEngine;

public class EnemySwapPrefabs : MonoBehaviour
{
    public GameObject grenadeReplaceEnemy;
    public GameObject bazookaReplaceEnemy;
    public GameObject helmetReplaceEnemy;
    public GameObject shieldReplaceEnemy;

    public EnemyCommandCustom shieldActionToReplace;
    public EnemyCommandCustom shieldActionAsReplacement;

    public int grenadeAllowedLevel = 1;
    public int bazookaAllowedLevel = 1;
    public int helmetAllowedLevel = 1;
    public int shieldAllowedLevel = 1;
    public int hostageAllowedLevel = 1;
}
