/*
 * Declares the part of the Outlook object model the program calls: folder, appointment item and
 * attachment interfaces, plus enums for default folders, item types and save formats. Each
 * interface is a COM import marked with TypeIdentifier, so the runtime matches it by GUID to
 * Outlook's own interop type. Each member reaches Outlook through its DispId. Strings cross as
 * BSTR and object arguments as interfaces or variants, so the marshalling attributes must stay as
 * written.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	[ComImport, Guid("00063006-0000-0000-C000-000000000046"), TypeIdentifier]
	public interface MAPIFolder
	{
		[DispId(12289)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(12289)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(12289)]
			[param: MarshalAs(UnmanagedType.BStr), In]
			set;
		}
		
	    /// <summary>
	    /// Folders and Items come back as COM interfaces that give access to the folder's
	    /// subfolders and its contents.
	    /// </summary>
	    [DispId(8451)]
		Folders Folders
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(8451)]
			get;
		}
		
		[DispId(12544)]
		Items Items
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(12544)]
			get;
		}
	}

	[Guid("00063033-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
	public interface _AppointmentItem
	{
		[DispId(55)]
		string Subject
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(55)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(55)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}
		
		[DispId(37120)]
		string Body
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(37120)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(37120)]
			[param: MarshalAs(UnmanagedType.BStr), In]
			set;
		}
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(61521)]
		void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string Path, [MarshalAs(UnmanagedType.Struct), Optional, In] object Type);
		
		/// <summary>
		/// Start is marshalled as an OLE Automation DATE value.
		/// </summary>
		[DispId(33293)]
		DateTime Start
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(33293)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(33293)]
			[param: In]
			set;
		}

		/// <summary>
		/// Move returns the item as it now exists in DestFldr, as a late-bound IDispatch object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(61492)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Move([In, MarshalAs(UnmanagedType.Interface)] MAPIFolder DestFldr);

		[DispId(61512)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Save();
	}

	[Guid("00063007-0000-0000-C000-000000000046"), TypeIdentifier, ComImport]
	public interface Attachment
	{
		[DispId(14084)]
		string FileName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(14084)]
			get;
		}
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(104)]
		void SaveAsFile([In, MarshalAs(UnmanagedType.BStr)] string Path);
	}
	
	/// <summary>
	/// These values go to Outlook as plain integers and must match its numbering. They are not
	/// contiguous (7, 8, 14, 15 and 17 are absent), so never step through them as a range.
	/// </summary>
	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlDefaultFolders")]
	public enum OlDefaultFolders
	{
		olFolderDeletedItems = 3,
		olFolderOutbox = 4,
		olFolderSentMail = 5,
		olFolderInbox = 6,
		olFolderCalendar = 9,
		olFolderContacts = 10,
		olFolderJournal = 11,
		olFolderNotes = 12,
		olFolderTasks = 13,
		olFolderDrafts = 16,
		olPublicFoldersAllPublicFolders = 18,
		olFolderConflicts = 19,
		olFolderSyncIssues = 20,
		olFolderLocalFailures = 21,
		olFolderServerFailures = 22,
		olFolderJunk = 23
	}

	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlItemType")]
	public enum OlItemType
	{
		olMailItem = 0,
		olAppointmentItem = 1,
		olContactItem = 2,
		olTaskItem = 3,
		olJournalItem = 4,
		olNoteItem = 5,
		olPostItem = 6,
		olDistributionListItem = 7
	}
	
	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlSaveAsType")]
	public enum OlSaveAsType
	{
		olTXT = 0,
		olRTF = 1,
		olTemplate = 2,
		olMSG = 3,
		olDoc = 4,
		olHTML = 5,
		olVCard = 6,
		olVCal = 7,
		olICal = 8,
		olMSGUnicode = 9
	}

}
