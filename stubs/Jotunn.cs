// A small working replacement for Jotunn, the library whose managers the plugin calls: it keeps the
// skills, texts and console commands that a plugin registers, for the host to find.
using System;
using System.Collections.Generic;
using System.IO;
using Jotunn.Configs;
using Jotunn.Entities;
using StbImageSharp;
using UnityEngine;

namespace Jotunn
{
    public static class Main
    {
        public const string ModGuid = "jotunn";
    }
}

namespace Jotunn.Configs
{
    public class SkillConfig
    {
        public string Identifier, Name, Description;
        public float IncreaseStep;
        public Sprite Icon;
    }
}

namespace Jotunn.Entities
{
    public class CustomLocalization
    {
        private readonly Dictionary<string, Dictionary<string, string>> texts = new();

        public void AddTranslation(string language, Dictionary<string, string> translations)
        {
            if (!texts.TryGetValue(language, out var known)) texts[language] = known = new();
            foreach (var pair in translations) known[pair.Key] = pair.Value;
        }

        // Turns "$token" into its text in the language, or leaves it as it is where there is none.
        public string Translate(string language, string token) =>
            texts.TryGetValue(language, out var known) && known.TryGetValue(token.TrimStart('$'), out var text) ? text : token;
    }

    public abstract class ConsoleCommand
    {
        public abstract string Name { get; }
        public abstract string Help { get; }
        public virtual bool IsCheat => false;
        public abstract void Run(string[] args);
    }
}

namespace Jotunn.Managers
{
    public class LocalizationManager
    {
        public static LocalizationManager Instance { get; } = new();
        private readonly CustomLocalization localization = new();
        public CustomLocalization GetLocalization() => localization;
    }

    public class SkillManager
    {
        public static SkillManager Instance { get; } = new();
        private readonly Dictionary<Skills.SkillType, SkillConfig> skills = new();

        // The type is a hash of the identifier, the same for the same identifier and never None (0).
        public Skills.SkillType AddSkill(SkillConfig config)
        {
            int hash = 17;
            foreach (char c in config.Identifier) hash = hash * 31 + c;
            var type = (Skills.SkillType)(hash == 0 ? 1 : hash);
            skills[type] = config;
            return type;
        }

        public SkillConfig GetSkill(Skills.SkillType type) => skills.GetValueOrDefault(type);
    }

    public class CommandManager
    {
        public static CommandManager Instance { get; } = new();
        private readonly Dictionary<string, ConsoleCommand> commands = new();
        public void AddConsoleCommand(ConsoleCommand command) => commands[command.Name] = command;
        public ConsoleCommand GetCommand(string name) => commands.GetValueOrDefault(name);
    }
}

namespace Jotunn.Utils
{
    public static class AssetUtils
    {
        // Null when the file is no image that can be decoded.
        public static Texture2D LoadTexture(string path)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(path));
                return new Texture2D(image.Width, image.Height);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
