/*
 * Module loader that, when CompositeUI loads the module, adds a new DuplicatesWorkItem as a child
 * of the injected parent work item and runs it.
 */
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace MassScheduling.Duplicates
{
    public class DuplicatesModuleInit: ModuleInit
    {
        private WorkItem parentWorkItem;

        [ServiceDependency]
        public WorkItem ParentWorkItem
        {
            // Write-only, and it must be injected before Load, which dereferences it.
            set { parentWorkItem = value; }
        }

        public override void Load()
        {
            if (DuplicatesWorkItem.Logger.IsDebugEnabled)
                DuplicatesWorkItem.Logger.Debug( string.Format("DuplicatesModuleInit.Load()"));
            
            base.Load();

            // Create the Duplicates Workitem
            DuplicatesWorkItem wi = this.parentWorkItem.WorkItems.AddNew<DuplicatesWorkItem>();
            wi.Run();
        }
    }
}
