/*
 * Checks the plugin against the stubbed game and library. One Awake registers everything for the
 * whole run. Each test then builds a fresh Player and drives frames, stamina spending or the
 * console command. The plugin, the managers and Player.m_localPlayer are static and shared, so
 * every test that needs the local player sets it itself.
 */
using System.IO;
using HeavyArmorSkill;
using Jotunn.Managers;
using UnityEngine;
using Xunit;

public class HeavyArmorPluginTests
{
    // Awake applies the Harmony patch, so it is sent once for the whole run.
    static readonly HeavyArmorPlugin Plugin = new HeavyArmorPlugin();
    static HeavyArmorPluginTests() => Plugin.SendMessage("Awake");
    static Skills.SkillType Type => HeavyArmorPlugin.HeavyArmorSkillType;

    static float LevelAfterRunning(float x, float y, float armor)
    {
        var player = Player.m_localPlayer = new Player { m_velocity = new Vector3(x, y, 0), m_bodyArmor = armor };
        for (int i = 0; i < 400; i++) Plugin.SendMessage("Update");
        return player.GetSkillLevel(Type);
    }

    static string Command(params string[] args)
    {
        var output = new StringWriter();
        // Each call swaps in a fresh writer, so the returned text holds only this command's
        // printout.
        System.Console.SetOut(output);
        CommandManager.Instance.GetCommand("raiseheavyarmor").Run(args);
        return output.ToString();
    }

    [Fact]
    public void AwakeRegistersTheSkillTextsIconAndCommand()
    {
        var skill = SkillManager.Instance.GetSkill(Type);
        var texts = LocalizationManager.Instance.GetLocalization();
        Assert.Equal("Heavy Armor", texts.Translate("English", skill.Name));
        Assert.Equal("Тяжёлая броня", texts.Translate("Russian", skill.Name));
        Assert.Equal(64, skill.Icon.texture.width);
        Assert.IsType<RaiseHeavyArmorCommand>(CommandManager.Instance.GetCommand("raiseheavyarmor"));
    }

    [Fact]
    public void RunningInArmorRaisesTheSkill() => Assert.True(LevelAfterRunning(7, 0, 40) >= 1);

    /// <summary>
    /// Each case changes one input from the run that trains (7, 0, 40): horizontal speed 6,
    /// vertical-only velocity 10, or armour 29.
    /// </summary>
    [Theory]
    [InlineData(6, 0, 40)]
    [InlineData(0, 10, 40)]
    [InlineData(7, 0, 29)]
    public void SlowVerticalOrLightArmorDoesNotTrain(float x, float y, float armor) => Assert.Equal(0, LevelAfterRunning(x, y, armor));

    /// <summary>
    /// Spending 10 from 100 at level 50 must leave 92, so 2 comes back; the comparison is to three
    /// decimal places.
    /// </summary>
    [Fact]
    public void SpendingTenAtLevel50GivesBackTwo() => Assert.Equal(92, StaminaAfterSpendingTen(true, 100, 50), 3);

    /// <summary>
    /// With no refund, 100 minus 10 gives 90, which is expected for a non-owner or at level 0; with
    /// only 10 stamina the result is 0.
    /// </summary>
    [Theory]
    [InlineData(false, 100, 50, 90)]
    [InlineData(true, 10, 50, 0)]
    [InlineData(true, 100, 0, 90)]
    public void RefundForTheOwnerWithStaminaAndLevel(bool owner, float stamina, float level, float expected) =>
        Assert.Equal(expected, StaminaAfterSpendingTen(owner, stamina, level), 3);

    static float StaminaAfterSpendingTen(bool owner, float stamina, float level)
    {
        var player = new Player { m_isOwner = owner, m_stamina = stamina };
        // Each whole 1.0 raised is one level, so raising by 50 gives level 50 with nothing
        // carried.
        player.RaiseSkill(Type, level);
        player.UseStamina(10);
        return player.GetStamina();
    }

    [Fact]
    public void TheCommandSetsTheLevelAndDropsProgress()
    {
        var player = Player.m_localPlayer = new Player();
        player.RaiseSkill(Type, 5.5f);
        Command("30");
        // Raising by 5.5 left level 5 with 0.5 carried; had the command kept that 0.5, this 0.5
        // would reach level 31.
        player.RaiseSkill(Type, 0.5f);
        Assert.Equal(30, player.GetSkillLevel(Type));
    }

    [Theory]
    [InlineData(true, 5, new string[0], "Текущий уровень: 5", 5)]
    [InlineData(true, 5, new[] { "2.5" }, "Ошибка: укажите число", 5)]
    [InlineData(true, 5, new[] { "150" }, "установлен на уровень 100", 100)]
    [InlineData(true, 0, new[] { "50" }, "навык не найден", 0)]
    [InlineData(false, 0, new[] { "50" }, "Игрок ещё не загружен", 0)]
    public void CommandCases(bool withPlayer, float raised, string[] args, string expectedOutput, float expectedLevel)
    {
        var player = new Player();
        // A zero is skipped so the skill never enters the list, which gives the not-found case.
        if (raised > 0) player.RaiseSkill(Type, raised);
        Player.m_localPlayer = withPlayer ? player : null;
        Assert.Contains(expectedOutput, Command(args));
        Assert.Equal(expectedLevel, player.GetSkillLevel(Type));
    }
}
