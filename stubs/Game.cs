// A plain stand-in for the game, in its global namespace: the player, its skills and the console,
// with only what the plugin and its host call.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Player
{
    public static Player m_localPlayer;

    // Set by the host.
    public Vector3 m_velocity;
    public float m_bodyArmor;
    public float m_stamina = 100f;
    public bool m_isOwner = true;

    private Skills m_skills = new Skills();

    public Vector3 GetVelocity() => m_velocity;
    public float GetBodyArmor() => m_bodyArmor;
    public bool IsOwner() => m_isOwner;
    public float GetStamina() => m_stamina;
    public void AddStamina(float v) => m_stamina += v;

    // Not inlined, so that a Harmony patch on it is always run.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UseStamina(float v) => m_stamina = Math.Max(m_stamina - v, 0f);

    public void RaiseSkill(Skills.SkillType skill, float value) => m_skills.RaiseSkill(skill, value);
    public float GetSkillLevel(Skills.SkillType skill) => m_skills.GetSkillLevel(skill);
}

public class Skills
{
    public enum SkillType { None = 0 }

    public class SkillDef
    {
        public SkillType m_skill;
    }

    public class Skill
    {
        public SkillDef m_info;
        public float m_level;
        public float m_accumulator;
    }

    private readonly List<Skill> m_skillList = new();

    public List<Skill> GetSkillList() => m_skillList;

    // A skill enters the list when first raised; each whole 1.0 gathered is one level, up to 100.
    public void RaiseSkill(SkillType type, float value)
    {
        Skill skill = Find(type);
        if (skill == null) m_skillList.Add(skill = new Skill { m_info = new SkillDef { m_skill = type } });
        skill.m_accumulator += value;
        while (skill.m_accumulator >= 1f && skill.m_level < 100f)
        {
            skill.m_level++;
            skill.m_accumulator -= 1f;
        }
    }

    public float GetSkillLevel(SkillType type) => Find(type)?.m_level ?? 0f;

    private Skill Find(SkillType type) => m_skillList.Find(s => s.m_info.m_skill == type);
}

public class Console
{
    public static Console instance = new Console();
    public void Print(string text) => System.Console.WriteLine(text);
}
