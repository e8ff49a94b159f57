namespace SELNEVO.GitIntegration.Data
{
    /// <summary>Item type of a changed item</summary>
    public enum ChangedItemType
    {
        Folder,
        File,
        /// <summary>
        /// Given to paths ending in ".gh" or ".ghx".
        /// </summary>
        VPFile
    }
}
