using MelteNex.XF.Helpers;
using MelteNex.XF.Interfaces;
using XLabs.Ioc;

namespace TaltaBex
{
	/// <summary>
	/// Builds the one compound log store of the app, with the direct file store and the file store in
	/// the storage folder.
	/// </summary>
	public static class LogStoreFactory
	{
		public static RoyalLogStoreCompound Create()
		{
			return GetCompoundStore();
		}

		public static RoyalLogStoreBase Get()
		{
			return GetCompoundStore();
		}

		public static RoyalLogStoreCompound GetCompoundStore()
		{
			var store = RoyalLogStoreCompound.Instance;
			lock (store.LogStores)
			{
				if (store.LogStores.Count == 0)
				{
					var folder = Resolver.Resolve<IFileOperations>().DocumentDir;
					store.LogStores.Add(new RoyalLogStoreDirectFile { LogFilePath = folder });
					store.LogStores.Add(new FileLogStore { Path = folder });
				}
			}
			return store;
		}
	}

	public static class RoyalApplication
	{
		public static RoyalLogStoreCompound LogStore => LogStoreFactory.GetCompoundStore();
	}
}
