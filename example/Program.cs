// Stands in for the game and its loader: loads the plugin, runs its frames, types into the game's
// console and spends the player's stamina.
// Arguments, each optional: language (English), body armour (40), horizontal speed (7), frames (1000), stamina spent (10).
using System;
using System.Linq;
using HeavyArmorSkill;
using Jotunn.Managers;
using UnityEngine;

string language = args.Length > 0 ? args[0] : "English";
float armor = args.Length > 1 ? float.Parse(args[1]) : 40f;
float speed = args.Length > 2 ? float.Parse(args[2]) : 7f;
int frames = args.Length > 3 ? int.Parse(args[3]) : 1000;
float spent = args.Length > 4 ? float.Parse(args[4]) : 10f;

var plugin = new HeavyArmorPlugin();
plugin.SendMessage("Awake");
var skill = SkillManager.Instance.GetSkill(HeavyArmorPlugin.HeavyArmorSkillType);
var localization = LocalizationManager.Instance.GetLocalization();
System.Console.WriteLine($"{localization.Translate(language, skill.Name)}: {localization.Translate(language, skill.Description)}");
System.Console.WriteLine(skill.Icon == null ? "no icon" : $"icon {skill.Icon.texture.width}x{skill.Icon.texture.height}");

var player = Player.m_localPlayer = new Player { m_velocity = new Vector3(speed, 0, 0), m_bodyArmor = armor };
for (int i = 0; i < frames; i++) plugin.SendMessage("Update");
System.Console.WriteLine($"level after {frames} frames: {player.GetSkillLevel(HeavyArmorPlugin.HeavyArmorSkillType)}");

string line;
while ((line = System.Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    var command = CommandManager.Instance.GetCommand(words[0]);
    if (command == null) System.Console.WriteLine("unknown command: " + words[0]);
    else command.Run(words.Skip(1).ToArray());
}

float before = player.GetStamina();
player.UseStamina(spent);
System.Console.WriteLine($"stamina {before}, after spending {spent}: {player.GetStamina()}");
