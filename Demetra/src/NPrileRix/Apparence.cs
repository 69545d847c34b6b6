/*
 * Enumeration with three display forms: label, button or text box.
 */
namespace NPrileRix
{
	public enum Apparence
	{
		Label,
		Button,
		TextBox
	}
}
