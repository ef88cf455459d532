namespace GetUpdate
{
    /// <summary>
    /// The media types that the native SetSourceMedia takes.
    /// </summary>
    public enum MediaSourceType
    {
        IMAGE = 1,
        VIDEO = 2
    }
}
