/*
 * Holds an entry string with its name, a group flag and a security identifier, with no behavior of
 * its own.
 */
using RepAccessWrapper;
using System.Security.Principal;
using System.DirectoryServices;

namespace RepAccessInterface
{
	public class LFDirectoryEntry
	{
		public string Entry;
		public string Name;
		public bool IsGroup;
		public SecurityIdentifier Sid;
	}
}
