/*
 * Adds a heavy armor skill that trains while the local player runs in enough armor and refunds
 * part of each stamina cost in proportion to its level. Awake reads three config values, registers
 * translations, the skill and a console command, then applies Harmony patches; the Update loop,
 * the stamina patch and the command all share the static skill type and config entries set up
 * there.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Jotunn.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace HeavyArmorSkill
{
    [BepInPlugin("com.Sollalin.heavyarmorskill", "Heavy Armor Skill", "1.0.0")]
    [BepInDependency(Jotunn.Main.ModGuid)]
    public class HeavyArmorPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Static so the stamina patch and console command can read it; it holds the type returned
        /// by the skill registration in Awake.
        /// </summary>
        public static Skills.SkillType HeavyArmorSkillType;

        private CustomLocalization Localization;

        private void Awake()
        {
            MaxStaminaReduction = Config.Bind<float>("General", "MaxStaminaReduction", 0.4f, "Максимальное снижение затрат выносливости (0.4 = 40%) на 100 уровне навыка.");
            SkillGainPerTick = Config.Bind<float>("General", "SkillGainPerTick", 0.005f, "Сколько опыта навыка добавляется за каждый кадр бега в тяжелой броне.");
            MinArmorThreshold = Config.Bind<float>("General", "MinArmorThreshold", 30f, "Минимальное значение брони, чтобы навык начал качаться и работать.");

            Localization = LocalizationManager.Instance.GetLocalization();
            Localization.AddTranslation("Russian", new Dictionary<string, string>
            {
                {"skill_heavyarmor", "Тяжёлая броня"},
                {"skill_heavyarmor_desc", "Снижает расход выносливости при ношении тяжёлой брони."}
            });
            Localization.AddTranslation("English", new Dictionary<string, string>
            {
                {"skill_heavyarmor", "Heavy Armor"},
                {"skill_heavyarmor_desc", "Reduces stamina drain when wearing heavy armor."}
            });

            // May be null if the file is missing or fails to load, in which case the skill is
            // registered with no icon.
            Sprite skillIcon = LoadCustomIcon("heavy_armor_icon.png");

            SkillConfig heavyArmorConfig = new SkillConfig
            {
                Identifier = "com.yourname.heavyarmorskill.heavyarmor",
                Name = "$skill_heavyarmor",
                Description = "$skill_heavyarmor_desc",
                IncreaseStep = 1.0f,
                Icon = skillIcon
            };

            // Registration comes before PatchAll, so the skill type is already assigned when the
            // stamina patch first reads it.
            HeavyArmorSkillType = SkillManager.Instance.AddSkill(heavyArmorConfig);

            CommandManager.Instance.AddConsoleCommand(new RaiseHeavyArmorCommand());

            var harmony = new Harmony("com.yourname.heavyarmorskill");
            // Applies every HarmonyPatch class in this assembly, which here is the stamina postfix
            // below.
            harmony.PatchAll();

            Logger.LogInfo("Heavy Armor Skill mod loaded!");
        }

        // Загрузка собственной иконки
        private Sprite LoadCustomIcon(string fileName)
        {
            // Info.Location is the plugin DLL path, so the icon file must sit in the same folder
            // as the DLL.
            string dllFolder = Path.GetDirectoryName(Info.Location);
            string iconPath = Path.Combine(dllFolder, fileName);

            if (!File.Exists(iconPath))
            {
                Logger.LogWarning("Файл иконки не найден: " + iconPath);
                return null;
            }

            Texture2D texture = AssetUtils.LoadTexture(iconPath);
            if (texture == null) return null;

            return Sprite.Create(texture,
                new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));
        }

        // Отслеживаем бег
        private void Update()
        {
            Player player = Player.m_localPlayer;
            if (player == null) return;

            Vector3 velocity = player.GetVelocity();
            // Drops the vertical part, so jumping or falling does not count toward the speed limit
            // of 6.
            float speed = new Vector3(velocity.x, 0, velocity.z).magnitude;

            if (speed > 6f && player.GetBodyArmor() >= MinArmorThreshold.Value)
            {
                player.RaiseSkill(HeavyArmorSkillType, SkillGainPerTick.Value);
            }
        }

        // Настройки мода (конфигурация)
        public static ConfigEntry<float> MaxStaminaReduction;
        public static ConfigEntry<float> SkillGainPerTick;
        public static ConfigEntry<float> MinArmorThreshold;
    }

    // Патч: снижаем затраты выносливости
    [HarmonyPatch(typeof(Player), "UseStamina")]
    public static class Patch_Player_UseStamina
    {
        /// <summary>
        /// Runs after the game has taken v stamina and adds part of it back, rather than changing
        /// the cost beforehand.
        /// </summary>
        private static void Postfix(Player __instance, float v)
        {
            if (__instance == null || !__instance.IsOwner()) return;
            // No refund once stamina has reached zero after the spend.
            if (__instance.GetStamina() <= 0f) return;

            float level = __instance.GetSkillLevel(HeavyArmorPlugin.HeavyArmorSkillType);
            if (level <= 0f) return;

            // Scales linearly with level, assuming 100 is the top level: at level 50 with a
            // setting of 0.4 this gives 0.2, so a cost of 10 refunds 2.
            float reductionPercent = (level / 100f) * HeavyArmorPlugin.MaxStaminaReduction.Value;
            float gain = v * reductionPercent;

            __instance.AddStamina(gain);
        }
    }

    // Консольная команда для установки уровня навыка
    public class RaiseHeavyArmorCommand : ConsoleCommand
    {
        public override string Name => "raiseheavyarmor";
        public override string Help => "Устанавливает уровень навыка. Использование: raiseheavyarmor [уровень]";
        public override bool IsCheat => true;

        /// <summary>
        /// With no argument it only reports the current level; with one it sets the level directly
        /// rather than adding experience.
        /// </summary>
        public override void Run(string[] args)
        {
            if (Player.m_localPlayer == null)
            {
                Console.instance.Print("Игрок ещё не загружен.");
                return;
            }

            if (args.Length == 0)
            {
                Console.instance.Print("Текущий уровень: " + Player.m_localPlayer.GetSkillLevel(HeavyArmorPlugin.HeavyArmorSkillType));
                Console.instance.Print("Использование: raiseheavyarmor [уровень]");
                return;
            }

            // Only whole numbers parse, so an input like "50.5" goes to the error branch.
            if (int.TryParse(args[0], out int desiredLevel))
            {
                // Out-of-range input is forced into range, so 150 becomes 100 and -5 becomes 0.
                desiredLevel = Mathf.Clamp(desiredLevel, 0, 100);

                // The player's skills field is private and is read by reflection; the
                // null-conditional chain turns any missing step into a null skillData and the
                // error message.
                FieldInfo skillsField = typeof(Player).GetField("m_skills", BindingFlags.Instance | BindingFlags.NonPublic);
                Skills skills = skillsField?.GetValue(Player.m_localPlayer) as Skills;
                var skillList = skills?.GetSkillList();
                var skillData = skillList?.Find(s => s.m_info.m_skill == HeavyArmorPlugin.HeavyArmorSkillType);

                if (skillData != null)
                {
                    skillData.m_level = desiredLevel;
                    // Resets progress toward the next level so the new level starts from zero
                    // experience.
                    skillData.m_accumulator = 0f;
                    Console.instance.Print($"Навык 'Тяжёлая броня' установлен на уровень {desiredLevel}.");
                }
                else
                {
                    Console.instance.Print("Ошибка: навык не найден. Попробуйте сначала побегать.");
                }
            }
            else
            {
                Console.instance.Print("Ошибка: укажите число. Например: raiseheavyarmor 100");
            }
        }
    }
}
