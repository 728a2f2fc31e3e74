/*
 * Keeps the environment's open documents in a list. Add stores a document, subscribes to its
 * Closed event so that closing it removes it from the list, then raises DocumentAdded. Lookup is
 * by position or by exact full name.
 */
using System.Collections;
using System.Collections.Generic;

namespace DTEnv
{
	/// <summary>
	/// Concrete implementation of ALL DTE's documents.
	/// </summary>
	internal class ConcreteDocuments : Documents, System.Collections.IEnumerable
	{
		public event DocumentEventHandler DocumentAdded;
		#region Private fields
		private ConcreteDTE dte;
		private List<Document> documents;
		#endregion

		#region Constructor
		public ConcreteDocuments(ConcreteDTE dte)
		{
			this.dte = dte;
			documents = new List<Document>();
		}
		#endregion

		#region Document management methods
		/// <summary>
		/// Determines number of opened documents.
		/// </summary>
		public int Count
		{
			get{return documents.Count;}
		}

		public Document Add(Document doc)
		{
			documents.Add(doc);
			// Without this subscription a closed document would stay in the list and still be
			// returned by both indexers.
			doc.Closed += DocumentClosed;
			OnDocumentAdded(doc);

		
			return doc;
		}




		/// <summary>
		/// Retrieves an item from the collection.
		/// </summary>
		/// <param name="i"></param>
		public Document this[int i]
		{
			get{return documents[i];}
		}

		public Document this[string filename]
		{
			get
			{
				foreach(Document doc in documents)
				{					
					// The comparison is exact and case-sensitive. With duplicate names the first
					// match wins, and no match returns null.
					if(filename == doc.FullName)
						return doc;
				}
				return null;
			}
		}
		#endregion

		#region GetEmumerator method


		public IEnumerator GetEnumerator()
		{
			return documents.GetEnumerator();
		}
		#endregion

		#region Eventhandlers


		private void OnDocumentAdded(Document doc)
		{
			if (DocumentAdded != null)
			{
				DocumentAdded(doc);
			}
		}
		#endregion
		#region Private methods

		private void DocumentClosed(Document doc)
		{
			documents.Remove(doc);
		}
		#endregion


	}
}
