/*
 * Keeps one BankManager alive across scenes. Its first Awake builds the purchase store from the
 * InApps list plus Subscription, then initializes it.
 */
using System.Collections.Generic;
using System.Linq;
using Alvevo.Purchasing;
using UnityEngine;


namespace Bank
{
	public class BankManager : MonoBehaviour
	{
		private static BankManager _instance;
		private BaseInAppStore _store;
		public List<InApp> InApps;
		
		public static BankManager Instance => _instance;

		public BaseInAppStore Store => _store;

		public Subscription Subscription;
		
		private void Awake()
		{
			// A later copy destroys itself, so only the first instance owns the store.
			if (_instance != null)
			{
				Destroy(gameObject);
				return;
			}
			_instance = this;

			DontDestroyOnLoad(gameObject);

			var inApps = InApps.Cast<IInApp>().ToList();
			inApps.Add(Subscription);
			_store = new InAppStore(inApps);
			_store.Init();
		}
	}
}
