/*
 * Each Create call returns a new renamer whose name counts start empty.
 */
namespace VisionDeviceMirror
{
	public class DuplicateNameRenamerWithNumberPostfixFactory : IDuplicateNameRenamerFactory
	{
		#region IDuplicateNameRenamerFactory implementation

		public IDuplicateNameRenamer Create ()
		{
			return new DuplicateNameRenamerWithNumberPostfix();
		}

		#endregion
	}
}
