/*
 * Holds item configuration: an attribute that carries an internal name, and a trade settings
 * class. It also has lists of required resources, crafting stations and drop targets. Each list's
 * Add overloads wrap their arguments in a new entry and append it to the public list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BepInEx.Configuration;
using HarmonyLib;
using JetBrains.Annotations;
using UnityEngine;

namespace ItemManager;

internal class InternalName : Attribute
{
	public readonly string internalName;

	public InternalName(string internalName) => this.internalName = internalName;
}

[PublicAPI]
internal class RequiredResourceList
{
	public readonly List<Requirement> Requirements = new();
	public bool Free = false;

	/// <summary>
	/// Quality defaults to 0. This overload stores a fixed amount, while the ConfigEntry overload
	/// stores the config entry in place of a fixed amount.
	/// </summary>
	public void Add(string itemName, int amount, int quality = 0) => Requirements.Add(new Requirement { itemName = itemName, amount = amount, quality = quality });

	public void Add(string itemName, ConfigEntry<int> amountConfig, int quality = 0) => Requirements.Add(new Requirement { itemName = itemName, amountConfig = amountConfig, quality = quality });
}

[PublicAPI]
internal class CraftingStationList
{
	public readonly List<CraftingStationConfig> Stations = new();

	public void Add(CraftingTable table, int level) => Stations.Add(new CraftingStationConfig { Table = table, level = level });

	/// <summary>
	/// Passing a table name sets Table to CraftingTable.Custom and keeps the name in custom.
	/// </summary>
	public void Add(string customTable, int level) => Stations.Add(new CraftingStationConfig { Table = CraftingTable.Custom, level = level, custom = customTable });
}

[PublicAPI]
internal class Trade
{
	/// <summary>
	/// By default there is no trader, a price of 0, a stack of 1 and no required global key.
	/// </summary>
	public Trader Trader = Trader.None;
	public uint Price = 0;
	public uint Stack = 1;
	public string? RequiredGlobalKey = null;
}

[PublicAPI]
internal class DropTargets
{
	public readonly List<DropTarget> Drops = new();

	public void Add(string creatureName, float chance, int min = 1, int? max = null, bool levelMultiplier = true)
	{
		// Leaving out max makes it equal min. For example, Add(name, 0.5f, 2) stores min 2 and max
		// 2.
		Drops.Add(new DropTarget { creature = creatureName, chance = chance, min = min, max = max ?? min, levelMultiplier = levelMultiplier });
	}
}
