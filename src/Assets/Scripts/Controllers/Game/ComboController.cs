/*
 * Routes kill events to the matching combo for a type and subtype. When no combo matches, it
 * creates one, initialises it, records the first kill and keeps it in comboList. Destruct tears
 * all combos down and empties the list.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Game.Combo;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	public class ComboController : MonoBehaviour
	{
		List<ComboBase> comboList = new List<ComboBase>();


		private static readonly ComboController _instance = new ComboController();

		public static ComboController Instance
		{
			get { return _instance; }
		}


		public void UpdateCombo(ComboBase.ComboTypeE type, string stype = "")
		{
			foreach (var combo in comboList)
			{
				// The first matching combo takes the kill. A null stype matches any subtype.
				if (combo.IsComboByTypeSubType(type, stype))
				{
					combo.AddKill();
					return;
				}
			}
			var cmb = CreateComboByType(type);
			cmb.Init(type, stype);
			cmb.AddKill();
			comboList.Add(cmb);
		}

		/// <summary>
		/// Unlike UpdateCombo, this completes every matching combo, not just the first.
		/// </summary>
		public void CompleteComboPrematurely(ComboBase.ComboTypeE type, string stype = "")
		{
			foreach (var combo in comboList)
			{
				if (combo.IsComboByTypeSubType(type, stype))
				{
					combo.CompleteCombo();
				}
			}
		}

		public void Destruct()
		{
			foreach (var combo in comboList)
			{
				combo.Destruct();
			}
			comboList.Clear();
		}

		/// <summary>
		/// Only MultipleKill gets the subclass; every other type uses ComboBase's defaults.
		/// </summary>
		private ComboBase CreateComboByType(ComboBase.ComboTypeE type)
		{
			if (type.Equals(ComboBase.ComboTypeE.MultipleKill))
			{
				return new ComboMultipleKill();
			}
			return new ComboBase();
		}
	}
}
