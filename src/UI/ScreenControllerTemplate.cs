/*
 * A minimal ScreenController subclass that only calls the base Show and Hide.
 */
namespace Game.UI
{
	public class ScreenControllerTemplate: ScreenController
	{
		public override void Show()
		{
			base.Show();
		}
		
		public override void Hide()
		{
			base.Hide();
		}

		public override void UpdateValues()
		{
		}
	}
}
