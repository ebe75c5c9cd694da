/*
 * Bit flags that pick date and time formats: dates use bits 1 and 2 and times use bits 16 and 32,
 * so LongDateShortTime is 2|16 = 18, while 0 means the culture default.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace NORSANEX.Helpers {
	[Flags]
	public enum DateToStringConverterFormatType {

		CultureDefault = 0,

		ShortDate = 1 << 0,

		LongDate = 1 << 1,

		ShortTime = 1 << 4,

		LongTime = 1 << 5,

		ShortDateShortTime = ShortDate | ShortTime,

		ShortDateLongTime = ShortDate | LongTime,

		LongDateShortTime = LongDate | ShortTime,

		LongDateLongTime = LongDate | LongTime

	}

}
