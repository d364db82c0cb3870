/*
 * Crystal Reports class for GroupAbandonReport.rpt. The three overridden properties return
 * constants, and their empty setters make any assignment a no-op.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class GroupAbandonReport : ReportClass {
        
        public GroupAbandonReport() {
        }
        
        public override string ResourceName {
            get {
                return "GroupAbandonReport.rpt";
            }
            set {
                // Do nothing
            }
        }
        
        public override bool NewGenerator {
            get {
                return true;
            }
            set {
                // Do nothing
            }
        }
        
        public override string FullResourceName {
            get {
                // ResourceName with JalvoVia.Reports in front. Keep the two strings in step.
                return "JalvoVia.Reports.GroupAbandonReport.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
