/*
 * The orders list is readonly, so its reference is fixed, but its entries can still be added or
 * changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OrderContainerData
{
	[SerializeField] public readonly List<OrderData> orders = new List<OrderData>();
}

[Serializable]
public class OrderData
{
		public int type;
		public int count;
		public int reward; 
		public bool collected;
	}
