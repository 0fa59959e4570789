//
// Enumerator for the Json class
//

using System.Collections;
using System.Collections.Generic;

namespace LitJson
{
	/// <summary>
	/// Wraps a typed enumerator of string-keyed JsonData pairs so it can be used through the
	/// non-generic IDictionaryEnumerator interface.
	/// </summary>
	internal class OrderedDictionaryEnumerator :
		IDictionaryEnumerator, IEnumerator
	{
		IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;

		public OrderedDictionaryEnumerator (
			IEnumerator<KeyValuePair<string, JsonData>> enumerator)
		{
			list_enumerator = enumerator;
		}


		/// <summary>
		/// Returns the boxed DictionaryEntry from Entry, so a foreach over the non-generic
		/// interface yields entries rather than KeyValuePair values.
		/// </summary>
		public object Current {
			get { return Entry; }
		}

		public DictionaryEntry Entry {
			get {
				KeyValuePair<string, JsonData> curr = list_enumerator.Current;
				return new DictionaryEntry (curr.Key, curr.Value);
			}
		}

		public object Key {
			get { return list_enumerator.Current.Key; }
		}

		public object Value {
			get { return list_enumerator.Current.Value; }
		}


		public bool MoveNext ()
		{
			return list_enumerator.MoveNext ();
		}

		/// <summary>
		/// Forwards to the wrapped enumerator, so resetting works only as far as that enumerator
		/// supports it.
		/// </summary>
		public void Reset ()
		{
			list_enumerator.Reset ();
		}
	}
}
