/*
 * Asset that groups one or more LevelData_SO stages under shared display text and keys, one unlock
 * condition, a level type and a reward, which may be a tower prefab or an item.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelData_SO", menuName = "Level/LevelDataGroup_SO")]
public class LevelDataGroup_SO : ScriptableObject
{
	public string levelNameText;

	public UnlockCondition unlockCondition;

	public string levelChapterNameText;

	public string levelIndexNameText;

	public string levelNameKey;

	public string levelDescribeKey;

	public LevelType levelType;

	public Rewards rewardType;

	public GameObject getTower;

	public Items getItem;

	public LevelData_SO[] levelDatas;
}
