/*
 * Compares incidents by Name alone; a null incident equals nothing, and null incidents or names
 * hash to 0.
 */
namespace Survival.Obritra {

	using System.Collections.Generic;

	public class ObritraNameComparer : IEqualityComparer<Obritra> {
		public bool Equals(Obritra x, Obritra y) {
			return x != null && y != null && x.Name == y.Name;
		}

		public int GetHashCode(Obritra inc) {
			if (inc == null) return 0;
			if (inc.Name == null) return 0;

			return inc.Name.GetHashCode();
		}
	}

}
