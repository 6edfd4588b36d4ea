// Stand-in for ExitGames.Client.Photon.Hashtable (Photon client library, not available here):
// a dictionary of properties where reading a missing key gives null, as in Photon.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object value; TryGetValue(key, out value); return value; }
			set { base[key] = value; }
		}

		// Properties set on a player or room are merged in; a null value removes the key.
		internal void Merge(Hashtable changes)
		{
			foreach (KeyValuePair<object, object> pair in changes)
			{
				if (pair.Value == null) Remove(pair.Key);
				else base[pair.Key] = pair.Value;
			}
		}
	}
}
