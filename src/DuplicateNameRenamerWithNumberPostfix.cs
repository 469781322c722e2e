/*
 * Counts how often each name was requested and appends that count as a suffix from the second
 * request on.
 */
using System;
using System.Collections.Generic;

namespace VisionDeviceMirror
{
	public class DuplicateNameRenamerWithNumberPostfix : IDuplicateNameRenamer
	{
        
		#region IDuplicateNameRenamer implementation

		private Dictionary<string,int> namesUsed = new Dictionary<String, int>();
        
		public string RenameIfNeeded (string name)
		{
			// Counts are kept per incoming name. Asking for "Speed" three times gives "Speed",
			// "Speed_1", "Speed_2".
			string newName = name;
			int numberOfTimesNameWasUsed = NumberOfTimesNameUsed(name);
			if(numberOfTimesNameWasUsed > 0 ) {
				newName = newName+"_" + numberOfTimesNameWasUsed; 
			}
			namesUsed[name] = numberOfTimesNameWasUsed+1;
			return newName;
		}
        
		private int NumberOfTimesNameUsed(string name)
		{
			int nameUsed=0;
			namesUsed.TryGetValue(name,out nameUsed);
			return nameUsed;
		}
        
		#endregion
	}
}
