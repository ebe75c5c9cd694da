namespace NORSANEX.Helpers {

	public static class FileSize {

		static readonly string[] _Units = { "KB", "MB", "GB", "TB", "PB" };
		static readonly int[] _Decimals = { 0, 1, 2, 2, 2 };

		/// <summary>
		/// Decimal units (1 KB = 1000 bytes): whole KB, MB with one decimal, larger units with two.
		/// A value that rounds up to 1000 moves to the next unit. Example: 1500000 gives "1.5 MB".
		/// </summary>
		public static string StringForDataSizeAppleFlavor(ulong size) {
			if (size < 1000)
				return size == 1 ? "1 byte" : size + " bytes";
			double value = size;
			int unit = -1;
			do {
				value /= 1000;
				unit++;
			} while (unit < _Units.Length - 1 && System.Math.Round(value, _Decimals[unit], System.MidpointRounding.AwayFromZero) >= 1000);
			return value.ToString("0." + new string('#', _Decimals[unit])) + " " + _Units[unit];
		}

	}

}
