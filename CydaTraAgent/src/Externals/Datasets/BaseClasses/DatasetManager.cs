namespace Externals.Datasets.BaseClasses {
    /// <summary>
    /// Base of the managers that keep a dataset in step with the device; the delegate hears about
    /// each update.
    /// </summary>
    public class DatasetManager {
        public IDatasetManagerDelegate DatasetManagerDelegate { get; set; }
    }
}
