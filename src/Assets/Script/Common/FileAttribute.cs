/// <summary>
/// 文件属性类
/// </summary>
public class FileAttribute
{
    public string md5Value;
    public float size;

    /// <summary>
    /// Stores the given MD5 string and size as passed, without checking either.
    /// </summary>
    public FileAttribute(string _md5Value, float _size)
    {
        md5Value = _md5Value;
        size = _size;
    }
}
