// Stand-in for Dynamo for Revit's RevitServices (DocumentManager and TransactionManager).
// Written from the callers only.
using Autodesk.Revit.DB;

namespace RevitServices.Persistence
{
    public class DocumentManager
    {
        private DocumentManager() { }

        public static DocumentManager Instance { get; } = new DocumentManager();

        // Null until a caller opens a document and sets it.
        public Document CurrentDBDocument { get; set; }
    }
}

namespace RevitServices.Transactions
{
    public class TransactionManager
    {
        private Document open;

        private TransactionManager() { }

        public static TransactionManager Instance { get; } = new TransactionManager();

        // Opens a transaction on document: it becomes modifiable until TransactionTaskDone.
        public void EnsureInTransaction(Document document)
        {
            if (open != null && open != document) open.IsModifiable = false;
            open = document;
            document.IsModifiable = true;
        }

        // Commits and closes the open transaction, if any.
        public void TransactionTaskDone()
        {
            if (open != null) open.IsModifiable = false;
            open = null;
        }
    }
}
