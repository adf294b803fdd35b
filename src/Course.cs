/*
 * Plain data record describing a course and its active period.
 */
using System;

public class Course
{
    public const string INTEGRATED_COURSE_CODE = "INT3GR4TED_W0RLD";

    public int    id;
    public string course_code;
    public string course_name;
    public string description;
    public bool   is_public;
    public string language;
    public string school_id;
    public string icon_url;
    public string intro_video_url;
    /// <summary>
    /// new DateTime() is DateTime.MinValue until a real value is assigned.
    /// </summary>
    public DateTime start_datetime = new DateTime();
    public DateTime end_datetime = new DateTime();
}
