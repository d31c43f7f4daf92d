/*
 * Error codes as signed 32-bit HRESULT values; unchecked casts let hex literals above
 * int.MaxValue, such as 0x80040604, become negative ints.
 */
namespace TordeLor.Engine.Component.Outlook
{
    public static class Errors
    {
        public const int STG_E_FILEALREADYEXISTS = unchecked((int)0x80030050);
        public const int MAPI_E_NOT_FOUND = unchecked((int)0x8004010F);
        public const int MAPI_E_COLLISION = unchecked((int)0x80040604);

        //
	// TordeLor extended errors.
	//
	public const int RJ_E_DELETED_FOLDER_NOT_FOUND = unchecked((int)0xC0002329);
	/// <summary>
	/// The extended codes run one apart from 0xC0002329 up to 0xC000232D.
	/// </summary>
	public const int RJ_E_OPEN_FOLDER = unchecked((int)0xC000232A);
	public const int RJ_E_COPY_MESSAGES = unchecked((int)0xC000232B);
	public const int RJ_E_MOVE_MESSAGES = unchecked((int)0xC000232C);
	public const int RJ_E_DELETE_MESSAGES = unchecked((int)0xC000232D);        
    }
}
