namespace PlistCS {
    /// <summary>
    /// Enumeration for specifying the plist type
    /// </summary>
    public enum plistType {
        /// <summary>
        /// Automatically determine the type
        /// </summary>
        Auto,
        /// <summary>
        /// Read/Write binary plist
        /// </summary>
        Binary,
        /// <summary>
        /// Read/Write xml plist
        /// </summary>
        Xml
    }
}
