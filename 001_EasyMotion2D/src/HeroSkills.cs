/*
 * Holds a hero's experience, unspent points and a level for each skill, and prices skill upgrades.
 * Levels live in a dictionary seeded with six zero entries. Upgrade cost is flat below level 7 and
 * then follows a power curve whose exponent depends on the skill.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroSkills {
    const int SkillLevelOffset = 5;
    int points;
    Dictionary<SkillID, int> skillLevels;
    int experience;

    internal HeroSkills() {
        skillLevels = new Dictionary<SkillID, int>();
        // Seeds the keys (SkillID)1 through 6 at level 0, so GetSkillLevel and GetMaxSkillLevel
        // work for these ids before any SetSkillLevel call.
        for (int i = 1; i < 7; i++) {
            skillLevels.Add((SkillID)i, 0);
        }
    }
    internal void SetExperience(int value) {
        experience = value;
    }
    internal int GetExperience() {
        return experience;
    }
    internal int GetPoints() {
        return points;
    }
    internal void SetPoints(int value) {
        points = value;
    }
    float GetGrowthExponent(SkillID id) {
        switch (id) {
            case SkillID.agility:
                return 2.3f;
            case SkillID.attack:
                return 2.6f;
            case SkillID.defence:
                return 2.35f;
            case SkillID.health:
                return 2.45f;
            case SkillID.luck:
                return 2.5f;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Returns int.MinValue only for an empty dictionary, which the constructor's six entries
    /// prevent.
    /// </summary>
    internal int GetMaxSkillLevel() {
        int maxLevel = int.MinValue;
        foreach (KeyValuePair<SkillID, int> kvp in skillLevels) {
            maxLevel = kvp.Value > maxLevel ? kvp.Value : maxLevel;
        }
        return maxLevel;
    }
    internal void SetSkillLevel(SkillID id, int val) {
        skillLevels[id] = val;
    }
    /// <summary>
    /// The indexer throws KeyNotFoundException for an id that was neither seeded nor set.
    /// </summary>
    internal int GetSkillLevel(SkillID id) {
        return skillLevels[id];
    }
    /// <summary>
    /// Example: attack at lvl 7 gives pow(7 - 5, 2.6) ≈ 6.06, floored to 6; luck at lvl 7 gives
    /// pow(2, 2.5) ≈ 5.66, cost 5.
    /// </summary>
    internal int GetUpgradeCost(SkillID id, int lvl) {
        if (lvl < 7) {
            return 1;
        }
        float rawCost = Mathf.Pow(lvl - SkillLevelOffset, GetGrowthExponent(id));
        int cost = Mathf.FloorToInt(rawCost);
        return cost;
    }
}
