// Does BepInEx's part and no more: starts the plugin as BepInEx does, then prints what it registered.
using System;
using System.Reflection;
using ChaosArmor;
using Jotunn.Managers;
using UnityEngine;

// AddComponent runs Awake, OnEnable and Start at once, so the plugin has bound its config and
// registered its items before the next line reads them.
var plugin = new GameObject("BepInEx_Manager").AddComponent<RalteVexChaosArmor>();
Console.WriteLine($"Config: {plugin.Config.ConfigFilePath}");
foreach (var item in ItemManager.Instance.Items)
{
    var recipe = item.Recipe;
    Console.WriteLine($"Item {item.ItemDrop.m_itemData.m_shared.m_name}: {recipe.m_amount} crafted at {recipe.m_craftingStation}, repaired at {recipe.m_repairStation}, enabled: {recipe.m_enabled}");
    foreach (var requirement in recipe.m_resources)
        Console.WriteLine($"  {requirement.m_resItem}: {requirement.m_amount} to craft, {requirement.m_amountPerLevel} per level");
}
foreach (var customEffect in ItemManager.Instance.StatusEffects)
{
    // Every registered effect must be an SE_Stats here, or this cast throws.
    var effect = (SE_Stats)customEffect.StatusEffect;
    Console.WriteLine($"Status effect {effect.name} \"{effect.m_name}\": {effect.m_tooltip}");
    // DeclaredOnly lists just the fields SE_Stats adds, not those it inherits from StatusEffect.
    foreach (var field in typeof(SE_Stats).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        Console.WriteLine($"  {field.Name} = {field.GetValue(effect)}");
}
// Prints each language's tokens; AddToken only ever fills the English one.
foreach (var (language, tokens) in LocalizationManager.Instance.Translations)
    foreach (var (token, text) in tokens)
        Console.WriteLine($"Token ({language}) {token} = {text}");
