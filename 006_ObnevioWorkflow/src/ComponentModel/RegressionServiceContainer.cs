namespace Obnevio.Workflow.ComponentModel {

    /// <summary>
    /// This class represents the container that will be used to test
    /// serializing and deserializing.
    /// </summary>
    public class RegressionServiceContainer : System.ComponentModel.Design.ServiceContainer {

        /// <summary>
        /// Initializes a new instance of the RegressionServiceContainer class.
        /// </summary>
        public RegressionServiceContainer() {
        }

        /// <summary>
        /// Gets or sets whether to serialize the connection profile id or the connection profile
        /// </summary>
        public bool SerializeConnectionProfiles { get; set; }
    }
}
