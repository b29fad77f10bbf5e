/*
 * Exercises the version type Ver, the single range Range and the list Ranges through their public
 * members. The Ver tests pin down reading, printing, equality on X.Y.Z only and a separate order
 * that includes suffixes. The Range and Ranges tests pin down inclusive bounds, how missing parts
 * are filled, which separators are accepted, and which exception each kind of bad input raises.
 */
using System;
using Xunit;

namespace Ver.Tests
{
	public class VerTests
	{
		[Fact]
		public void ReadsAndPrintsAVersion()
		{
			// The leading space is skipped, the dot splits the suffixes, and ToString joins them
			// back with dashes.
			Ver v = new Ver (" 1.2.3-beta.2");
			Assert.Equal (new int[]{ 1, 2, 3 }, new int[]{ v.X, v.Y, v.Z });
			Assert.Equal (2, v.SuffixCount);
			Assert.Equal ("beta", v.Suffix (0));
			Assert.Equal ("2", v.Suffix (1));
			Assert.Equal ("1.2.3-beta-2", v.ToString ());
			Assert.Equal ("1.2.3", new Ver (1, 2, 3).ToString ());
		}

		[Fact]
		public void ComparesByXYZOnly()
		{
			Ver a = new Ver ("1.0.0-a");
			Ver b = new Ver ("1.0.0");
			Ver c = new Ver ("1.0.1");
			// Suffixes play no part in these operators, Equals, GetHashCode or CompareTo, so
			// 1.0.0-a equals 1.0.0.
			Assert.True (a == b && !(a != b) && a <= b && a >= b && !(a < b) && !(a > b));
			Assert.True (a.Equals (b));
			Assert.Equal (a.GetHashCode (), b.GetHashCode ());
			Assert.Equal (0, a.CompareTo (b));
			Assert.True (b < c && b <= c && c > b && c >= b && b != c);
			Assert.True (b.CompareTo (c) < 0);
		}

		/// <summary>
		/// Numeric suffixes compare as numbers, so 10 sorts above 9, and a version with no suffix
		/// sorts first; X.Y.Z still decides before any suffix, as the last row shows.
		/// </summary>
		[Theory]
		[InlineData ("1.0.0-beta.10", "1.0.0-beta.9", 1)]
		[InlineData ("1.0.0-alpha", "1.0.0-beta", -1)]
		[InlineData ("1.0.0", "1.0.0-a", -1)]
		[InlineData ("1.0.0-a.1", "1.0.0-a.1", 0)]
		[InlineData ("1.0.1-a", "1.0.0-b", 1)]
		public void ComparesWithSuffix(string a, string b, int sign)
		{
			Assert.Equal (sign, Math.Sign (new Ver (a).CompareToWithSuffix (new Ver (b))));
		}

		[Fact]
		public void RangeFromTextIsInclusiveAndFilled()
		{
			// A missing lower part is filled with 0 and a missing upper part with int.MaxValue,
			// which prints as 99.
			Range r = new Range ("1.2 - 3");
			Assert.True (r.In (new Ver (1, 2, 0)));
			Assert.True (r.In (new Ver (3, int.MaxValue, int.MaxValue)));
			Assert.False (r.In (new Ver (1, 1, 99)));
			Assert.False (r.In (new Ver (4, 0, 0)));
			Assert.Equal ("1.2.0 - 3.99.99", r.ToString ());
		}

		/// <summary>
		/// In the last row, a part above 99 comes out as 99 on both ends. A leading v and trailing
		/// words are ignored.
		/// </summary>
		[Theory]
		[InlineData ("1.2", "1.2.0 - 1.2.99")]
		[InlineData ("1 ~ 2", "1.0.0 - 2.99.99")]
		[InlineData ("1--2", "1.0.0 - 2.99.99")]
		[InlineData ("1—2", "1.0.0 - 2.99.99")]
		[InlineData ("1 ～ 2", "1.0.0 - 2.99.99")]
		[InlineData ("v1.2.3 ~ 1.4.0 etc", "1.2.3 - 1.4.0")]
		[InlineData ("1.100.5", "1.99.5 - 1.99.5")]
		public void RangeTextForms(string text, string printed)
		{
			Assert.Equal (printed, new Range (text).ToString ());
		}

		[Fact]
		public void RangeFromVersions()
		{
			Range r = new Range ("1.2.3", "1.2.5");
			Assert.True (r.In (new Ver ("1.2.5-rc")));
			Assert.False (r.In (new Ver (1, 2, 6)));
			Range one = new Range (new Ver (1, 2, 3));
			Assert.True (one.In (new Ver (1, 2, 3)));
			Assert.False (one.In (new Ver (1, 2, 4)));
		}

		[Fact]
		public void RangesFindsEveryRangeInText()
		{
			Ranges r = new Ranges ("1.0 - 1.5, 2 ~ 3, 4.1.2");
			Assert.Equal ("1.0.0 - 1.5.99, 2.0.0 - 3.99.99, 4.1.2 - 4.1.2", r.ToString ());
			Assert.True (r.In (new Ver (2, 5, 0)));
			Assert.True (r.In (new Ver (4, 1, 2)));
			Assert.False (r.In (new Ver (1, 6, 0)));
		}

		[Fact]
		public void RangesWithNoVersionIsEmpty()
		{
			// With no version in the text there are no ranges, so no version is in them.
			Ranges r = new Ranges ("none here");
			Assert.Equal ("", r.ToString ());
			Assert.False (r.In (new Ver (1, 0, 0)));
		}

		[Theory]
		[InlineData ("1.2")]
		[InlineData ("")]
		public void IllegalVersionThrows(string text)
		{
			// Ver needs all three parts, so a missing Z is as illegal as empty text.
			ArgumentException e = Assert.Throws<ArgumentException> (() => new Ver (text));
			Assert.Equal ("X.Y.Z part is illegal", e.Message);
		}

		[Fact]
		public void SuffixOutOfRangeThrows()
		{
			Ver v = new Ver ("1.0.0-a");
			Assert.Throws<ArgumentOutOfRangeException> (() => v.Suffix (-1));
			Assert.Throws<ArgumentOutOfRangeException> (() => v.Suffix (1));
		}

		[Theory]
		[InlineData ("3 - 1")]
		[InlineData ("abc")]
		public void IllegalRangeThrows(string text)
		{
			Assert.Throws<ArgumentException> (() => new Range (text));
		}

		[Fact]
		public void DigitRunTooLongForIntOverflows()
		{
			// A digit run past int.MaxValue raises OverflowException rather than the
			// ArgumentException that other bad text raises.
			Assert.Throws<OverflowException> (() => new Range ("1 - 99999999999"));
		}
	}
}
