namespace NORSANEX {

	public static class DateTime {

		static readonly System.DateTime _UnixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

		/// <summary>
		/// Seconds since 1970-01-01 UTC, returned in local time.
		/// </summary>
		public static System.DateTime SystemDateTimeFromUnixTimestamp(long timestamp) {
			return _UnixEpoch.AddSeconds(timestamp).ToLocalTime();
		}

	}

}
