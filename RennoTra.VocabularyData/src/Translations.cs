/*
 * Typed Translation list with a clone-and-merge round trip: Clone copies each item and stamps the
 * copy with this list's hash, and Synchronize accepts only such a copy, adding, updating and
 * removing items to match it. Items are matched by GetHashCode, not by reference.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace RennoTra.VocabularyData {
	[Serializable]
	public class Translations : CollectionBase, ICloneable {
		/// <summary>
		/// -1 means unset, so the hash comes from the base object; Clone sets it on copies.
		/// </summary>
		int HashCode = -1;

		public Translations() {}
		public Translations(Translations value) {
			this.AddRange(value);
		}
		public Translations(Translation[] value) {
			this.AddRange(value);
		}

		public int Add(Translation value){
			return List.Add(value);
		}

		public void Insert(int index, Translation value){
			List.Insert(index, value);
		}

		public Translation this[int index] {
			get {
				return ((Translation) (List[index]));
			}
			set {
				List[index] = value;
			}
		}

		public void AddRange(Translation[] value){			 	
			for (int i = 0; i < value.Length; i++) {
				Add(value[i]);
			}
		}
		public void AddRange(Translations value){
			for (int i = 0; i < value.Count; i++) {
				Add(value[i]);
			}
		}

		public void Remove(Translation value) {
			List.Remove(value);
		}

		public bool Contains(Translation value) {
			foreach(Translation t in this){
				if(t.GetHashCode() == value.GetHashCode()){
					return true;
				}
			}
			return false;
		}

		public int IndexOf(Translation value) {
			for (int i = 0; i < Count; i++)
				if (this[i].GetHashCode() == value.GetHashCode())
					return i;
			return -1;
		}

		public override int GetHashCode() {
			// The mask clears the sign bit, so a computed hash never looks unset.
			if(HashCode < 0) { return base.GetHashCode() & int.MaxValue; }
			else { return HashCode; }
		}

		public bool Synchronize(Translations clone) {
			// Returns false and changes nothing unless clone carries this list's hash.
			if(this.GetHashCode() != clone.GetHashCode()) { return false; }

			bool updated = false;

			foreach(Translation t in clone) {
				int index = this.IndexOf(t);
				if(index < 0) {
					this.Add(t);
					updated = true;
				} else if(this[index].Synchronize(t)) {
					updated = true;
				}
			}

			// Removes items absent from the clone; i-- revisits the slot that RemoveAt refilled.
			for(int i=0; i<Count; i++) {
				if(!clone.Contains(this[i])) {
					RemoveAt(i);
					updated = true;
					i--;
				}
			}

			return updated;
		}

		public object Clone() {
			Translations clone = new Translations();
			clone.HashCode = this.GetHashCode();
			foreach (Translation t in this) { clone.List.Add(t.Clone()); }
			return clone;
		}
	}
}
