/*
 * Pairs a display text with a value. IntValue casts the stored object to int and boxes it again,
 * so a null value or a boxed double throws on read.
 */
namespace Cylarel.Chart.CF
{
	public class EnumerationValue
	{
		#region private members
		private string msDisplayText;
		private object moValue;
		#endregion
		
		#region constructor
		public EnumerationValue()
		{
		}
		public EnumerationValue(string asDisplayText, object aoValue)
		{
			msDisplayText = asDisplayText;
			moValue = aoValue;
		}
		#endregion
		
		#region public properties
		public string DisplayText
		{
			get { return msDisplayText; }
		}
		public object Value
		{
			get { return moValue; }
		}
		public object IntValue
		{
			get { return (int)moValue; }
		}
		#endregion
	}
}
