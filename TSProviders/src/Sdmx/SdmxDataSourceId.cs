/*
 * Identifies an SDMX data source by a factory name and a URL, held as a two-part id that is joined
 * and split by the Base64 string handler; equality, hashing and the string form all come from that
 * id.
 */
using System;
namespace TSProviders.Sdmx
{
	public sealed class SdmxDataSourceId : IEquatable<SdmxDataSourceId>
	{
		private static readonly IStringHandler SH = Base64StringHandler.Instance;
		private readonly Id id;

		public static bool TryParse(string input, out SdmxDataSourceId result) {
			result = null;
			LinearId parsed;
			// Input that fails to parse or has other than two parts is rejected, and result stays
			// null.
			if (!LinearId.TryParse(SH.Split, SH.Aggregate, input, out parsed) || parsed.Count != 2) {
				return false;
			}
			result = new SdmxDataSourceId(parsed);
			return true;
		}

		public static implicit operator string(SdmxDataSourceId id) {
			return id.ToString();
		}

		public static SdmxDataSourceId Create<X>(string url) {
			// The full name of type X becomes the factory part.
			return new SdmxDataSourceId(typeof(X).FullName, url);
		}

		private SdmxDataSourceId(Id id) {
			this.id = id;
		}

		public SdmxDataSourceId(string factory, string url)
				: this(LinearId.From(SH.Aggregate, factory, url)) {
		}

		public override string ToString() {
			return id.ToString();
		}

		public override int GetHashCode() {
			return id.GetHashCode();
		}

		public override bool Equals(object obj) {
			return Equals(obj as SdmxDataSourceId);
		}

		public bool Equals(SdmxDataSourceId obj) {
			return this == obj || (obj != null && id.Equals(obj.id));
		}

		public string Factory {
			// Part 0 is the factory and part 1 the URL, in the order the constructor passes them.
			get { return id[0]; }
		}

		public string Url {
			get { return id[1]; }
		}
	}
}
