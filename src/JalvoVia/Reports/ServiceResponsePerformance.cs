namespace JalvoVia.Reports {
    using CrystalDecisions.CrystalReports.Engine;
    
    
    /// <summary>
    /// Crystal Reports class for ServiceResponsePerformance.rpt. Its resource names and its
    /// NewGenerator flag are constants, and their empty setters make assignments a no-op.
    /// </summary>
    public class ServiceResponsePerformance : ReportClass {
        
        public ServiceResponsePerformance() {
        }
        
        public override string ResourceName {
            get {
                return "ServiceResponsePerformance.rpt";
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
                // ResourceName with JalvoVia.Reports prefixed. Both strings must name the same
                // layout.
                return "JalvoVia.Reports.ServiceResponsePerformance.rpt";
            }
            set {
                // Do nothing
            }
        }
    }
}
