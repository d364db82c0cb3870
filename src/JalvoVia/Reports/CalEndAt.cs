/*
 * Crystal Reports class for the CalEndAt.rpt layout. Its three overridden properties return
 * constants, and their setters drop any value that is assigned.
 */
namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    public class CalEndAt : ReportClass {
        
        public CalEndAt() {
        }
        
        public override string ResourceName {
            get {
                return "CalEndAt.rpt";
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
                // Keeps the CalEndAt spelling from ResourceName, with the namespace prefixed.
                return "JalvoVia.Reports.CalEndAt.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
