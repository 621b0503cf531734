using System;

/// <summary>
/// Exception carrying an additional detail text
/// </summary>
internal sealed class ErrorDetailException : Exception
{
    /// <summary>
    /// Stays null when the single-argument constructor is used and SetDetail is never called.
    /// </summary>
    private string _detail;

    /// <summary>
    /// New instance
    /// </summary>
    /// <param name="message">Message</param>
    public ErrorDetailException(string message) : base(message)
    {
    }

    /// <summary>
    /// New instance
    /// </summary>
    /// <param name="message">Message</param>
    /// <param name="detail">Detail</param>
    public ErrorDetailException(string message, string detail) : base(message)
    {
        // The detail can still be replaced later through SetDetail.
        SetDetail(detail);
    }

    /// <summary>
    /// Detail
    /// </summary>
    /// <returns>String</returns>
    public string GetDetail()
    {
        // Returns null when no detail was supplied.
        return _detail;
    }

    /// <summary>
    /// Detail
    /// </summary>
    /// <param name="detail">Detail</param>
    public void SetDetail(string detail)
    {
        _detail = detail;
    }
}
