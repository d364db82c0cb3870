namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    /// <summary>
    /// Crystal Reports class for StatusWise.rpt. The overridden properties return fixed values, and
    /// setting any of them leaves it unchanged.
    /// </summary>
    public class StatusWise : ReportClass {
        
        public StatusWise() {
        }
        
        public override string ResourceName {
            get {
                return "StatusWise.rpt";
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
                // Namespace plus ResourceName. Keep the same file name in both strings.
                return "JalvoVia.Reports.StatusWise.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
