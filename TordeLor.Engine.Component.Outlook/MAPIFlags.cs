using System.Linq;

namespace TordeLor.Engine.Component.Outlook
{
    public static  class MAPIFlags
    {
		public const uint frightsReadAny		    = 0x00000001;
		/*
		Specifies that an object may be read by the current user, but that no other rights are granted.
		*/

		public const uint frightsCreate			    = 0x00000002;
		/*
		Specifies that the current user is allowed to add an item to a container.
		*/

		public const uint frightsEditOwned		    = 0x00000008;
		/*
		Specifies that the current user is allowed to modify items that are owned by the user.
		*/

		public const uint frightsDeleteOwned		= 0x00000010;
		/*
		Specifies that the current user is allowed to delete items that are owned 
        by the user.
		*/

		public const uint frightsEditAny		    = 0x00000020;
		/*
		Specifies that the current user is allowed to modify items in the container 
        that are owned by other users.
		*/

		public const uint frightsDeleteAny		    = 0x00000040;
		/*
		Specifies that the current user is allowed to delete items in the 
        container that are owned by other users.
		*/

		public const uint frightsCreateSubfolder	= 0x00000080;
		/*
		Specifies that the current user is allowed to create a subfolder of the container.
		*/

		public const uint frightsOwner			    = 0x00000100;
		/*
		Grants the current user ownership rights to the container.
		*/

		public const uint frightsContact		    = 0x00000200;
		/*
		Specifies that the current user is to be included in the list of contacts for the container.
		*/

		public const uint frightsVisible		    = 0x00000400;
		/*
		Specifies that the current user is allowed to see the container.
		*/

		public const uint frightsFreeBusySimple	    = 0x00000800;
		/*
		Specifies that the current user is allowed to read item flags and body of 
        meeting request, appointment, and task objects.
		*/

		public const uint frightsFreeBusyDetailed	= 0x00001000;
		/*
		Specifies that the current user is allowed to read all properties of 
        meeting request, appointment, and task objects.
		*/

		//
		// Common combinations
		//
		public const uint rightsNone			    = 0x00000000;
		/*
		No rights permitted
		*/

		public const uint rightsReadOnly		    = frightsReadAny; 
		/*
		Permission to read items.
		*/

		public const uint rightsReadWrite		    = frightsReadAny		| 
                                                      frightsEditAny;
		/*
		Permission to read and edit items.
		*/

		public const uint rightsAll			= frightsReadAny		| 
                                              frightsCreate		| 
                                              frightsEditOwned		| 
                                              frightsDeleteOwned	| 
                                              frightsEditAny		| 
                                              frightsDeleteAny		| 
                                              frightsCreateSubfolder	| 
                                              frightsOwner		| 
                                              frightsContact		| 
                                              frightsVisible;
		/*
		Full rights including administrative rights.
		*/

		public const uint rightsFreeBusy		    = frightsFreeBusySimple	| 
                                                      frightsFreeBusyDetailed;
		/*
		All Free/Busy rights (frightsFreeBusySimple, frightsFreeBusyDetailed).
		*/

		public const uint rightsAllNonVisible			= rightsAll & ~(frightsVisible);
		/*
		All rights except frightsVisible.
		*/

		public const uint roleNone				    = frightsVisible;
		/*
		Allows no rights.
		*/

		public const uint roleOwner				= rightsAll;
		/*
		Rights that correspond to the role of a person or process owning the folder.
		*/

		public const uint rolePublishingEditor	    = frightsVisible	| 
                                                      frightsReadAny	| 
                                                      frightsCreate	| 
                                                      frightsEditOwned	| 
                                                      frightsDeleteOwned	| 
                                                      frightsEditAny	| 
                                                      frightsDeleteAny	| 
                                                      frightsCreateSubfolder;
		/*
        Rights that correspond to the role of a person who can author, read, and 
        modify items in the folder and its subfolders. These rights do not 
        confer ownership of the folder.
		*/

		public const uint roleEditor			    = frightsVisible	| 
                                                      frightsReadAny	| 
                                                      frightsCreate | 
                                                      frightsEditOwned | 
                                                      frightsDeleteOwned | 
                                                      frightsEditAny | 
                                                      frightsDeleteAny;
		/*
		Rights that correspond to the role of a person who can author, read, and 
        modify items in this folder. These rights do not 
        confer ownership of the folder.
		*/

		public const uint rolePublishingAuthor	    = frightsVisible	| 
                                                      frightsReadAny | 
                                                      frightsCreate | 
                                                      frightsEditOwned | 
                                                      frightsDeleteOwned | 
                                                      frightsCreateSubfolder;
		/*
		Rights that correspond to the role of a person who can author and read 
        items. These rights do not confer ownership of the folder. 
		*/

		public const uint roleAuthor			    = frightsVisible | 
                                                      frightsReadAny | 
                                                      frightsCreate | 
                                                      frightsEditOwned | 
                                                      frightsDeleteOwned;
		/*
		Rights that correspond to the role of a person who can add items to, 
        modify items in, or delete items from a folder. The person cannot create 
        subfolders or modify the rules associated with a folder. These rights do 
        not confer ownership of the folder.
		*/

		public const uint roleNonEditingAuthor	    = frightsVisible | 
                                                      frightsReadAny | 
                                                      frightsCreate | 
                                                      frightsDeleteOwned;
		/*
		Rights that correspond to the role of a person who can view and add items 
        to, and delete owned items from, a folder. The person cannot modify items.
		*/

		public const uint roleReviewer			    = frightsVisible	| 
                                                      frightsReadAny;
		/*
        Rights that correspond to the role of a person who can view, but not alter,
        items within a folder.
		*/

		public const uint roleContributor		    = frightsVisible | 
                                                      frightsCreate;
		/*
		Rights that correspond to the role of a person who can add items to a 
        folder. The person does not know whether the item was added and does not 
        have the ability to view items within the folder or delete items 
        added to it.
		*/

		public const uint roleFreeBusy			= frightsFreeBusySimple;
		/*
		Rights that correspond to the role of a person who can query the free/busy 
        information on recipients.
		*/

		public const uint roleFreeBusyDetailed	    = frightsFreeBusySimple | 
                                                      frightsFreeBusyDetailed;
		/*
        Rights that correspond to the role of a person who can query the status, 
        time, and location properties in free/busy messages but who is not able 
        to access the subject property of appointment, meeting, or task items.
		*/
    }
}
