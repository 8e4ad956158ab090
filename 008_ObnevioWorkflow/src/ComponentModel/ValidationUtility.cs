using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Obnevio;
using Obnevio.ComponentModel;
using Obnevio.Workflow;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Class that may be used to validate common settings  for activities.
    /// </summary>
    public static class ValidationUtility
    {
        /// <summary>
        /// Validates a time string
        /// </summary>
        /// <param name="timeString">The time string to validate.</param>
        /// <param name="propertyName">The name of the owning property.</param>
        /// <param name="reason">The reason for failure.</param>
        /// <returns>False if <paramref name="timeString"/> is null or empty.</returns>
        public static bool ValidateTimeString(string timeString, string propertyName, out string reason)
        {
            // Only emptiness is checked here; the content of a non-empty time string is left to
            // ValidateDateTime.
            if (string.IsNullOrEmpty(timeString))
            {
                reason = string.Format(Resources.Validation_TimeIsEmpty, CommonWorkflowStrings.Time, propertyName);
                return false;
            }
            reason = null;
            return true;
        }

        /// <summary>
        /// Validates a date string
        /// </summary>
        /// <param name="dateString">The date string to validate.</param>
        /// <param name="propertyName">The name of the owning property.</param>
        /// <param name="reason">The reason for failure.</param>
        /// <returns>False if <paramref name="dateString"/> is null or empty.</returns>
        public static bool ValidateDateString(string dateString, string propertyName, out string reason)
        {
            if (string.IsNullOrEmpty(dateString))
            {
                reason = string.Format(Resources.Validation_DateIsEmpty, CommonWorkflowStrings.Date, propertyName);
                return false;
            }

            reason = null;
            return true;
        }

        /// <summary>
        /// Validates a duration component (hours, minutes or seconds) string
        /// </summary>
        /// <param name="timeString">The time string to validate.</param>
        /// <param name="propertyName">The name of the owning property.</param>
        /// <param name="componentName">The name of duration component (such as hours, minutes, or seconds).</param>
        /// <param name="reason">The reason for failure.</param>
        /// <returns>True if <paramref name="timeString"/> is a non-negative number or exactly one token; otherwise false.</returns>
        public static bool ValidateDurationComponentString(string timeString, string propertyName, string componentName, out string reason)
        {
            if (string.IsNullOrEmpty(timeString))
            {
                reason = string.Format(Resources.Validation_TimeoutIsEmpty, componentName, propertyName);
                return false;
            }

            int time;
            // A plain integer is accepted as is; zero is allowed and only negative values fail.
            if (int.TryParse(timeString, out time))
            {
                if (time < 0)
                {
                    reason = string.Format(Resources.Validation_TimeoutIsNegative, componentName, propertyName);
                    return false;
                }

                reason = null;
                return true;
            }
            else
            {
                // Either contains a single Token, Or contains more text than just the token
                timeString = timeString.Trim();
                List<TokenParserMatch> tokenFieldMatches = TokenParser.RetrieveTokens(timeString);
                if(tokenFieldMatches.Count == 1)
                {
                    // After trimming, the string must be exactly one delimited token; for example
                    // a token followed by " + 5" yields one match but fails this comparison.
                    if (tokenFieldMatches[0].DelimitedFullTokenName == timeString)
                    {
                        reason = null;
                        return true;
                    }
                    else
                    {
                        reason = string.Format(Resources.Validation_TimeoutHasNonTokenTextSpecified, componentName, propertyName);
                        return false;
                    }
                }
                else if (tokenFieldMatches.Count == 0)
                {
                    reason = string.Format(Resources.Validation_TimeoutNotTokenOrNumber, componentName, propertyName);
                    return false;
                }
                else
                {
                    reason = string.Format(Resources.Validation_TimeoutHasMultipleTokens, componentName, propertyName);
                    return false;
                }
            }
        }

        /// <summary>
        /// Validates the concatenation of a date and the time string
        /// </summary>
        /// <param name="date">The date.</param>
        /// <param name="time">The time.</param>
        /// <param name="error">The error message if validation fails.</param>
        /// <param name="isWarning">Is the error a warning (past entered date/time)?</param>
        /// <returns>False if concatenation is not a valid date or time or if the date is in the past (if target type is not DateTime)</returns>
        /// <remarks>This function will only validate if the date appears to be an actual date and time (not a DateTime expression).</remarks>
        public static bool ValidateDateTime(string date, string time, out string error, out bool isWarning)
        {
            error = string.Empty;
            // Date and time are joined with one space so that a literal such as "01/02/2030 10:00"
            // can be parsed in the current culture as one value.
            string dateTimeString = string.Format("{0} {1}", date, time);

            isWarning = false;

            List<TokenParserMatch> matches = TokenParser.RetrieveTokens(dateTimeString);

            // Only a fully literal date and time is parsed and compared against now; any token
            // means part of the value is an expression known only at run time.
            if (matches.Count == 0 /* Don't attempt to evaluate a Date Time expression */)
            {
                DateTime parsedDateTime;

                if (DateTime.TryParse(dateTimeString, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsedDateTime))
                {
                    // A date and time earlier than now is reported as a warning and still returns
                    // false, so callers must check isWarning to tell it from a hard error.
                    if (DateTime.Compare(DateTime.Now, parsedDateTime) > 0)
                    {
                        error = Resources.Validation_TimeoutInPast;
                        isWarning = true;
                        return false;
                    }
                }
                else
                {
                    error = string.Format(Resources.Validation_TimeoutInvalid, dateTimeString);
                    return false;
                }

                return true;
            }
            else if(TokenParser.RetrieveTokens(time).Count == 0 /* Don't attempt to evaluate a Time expression */)
            {
                //Time an not be a datetime expression, so just try and parse it.
                DateTime parsedDateTime;
                // Reached when only the date holds tokens, so the literal time can still be
                // checked on its own.
                if (!DateTime.TryParse(time, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsedDateTime))
                {
                    error = string.Format(Resources.Validation_TimeoutInvalid, dateTimeString);
                    return false;
                }
            }

            // we only validate the DateTime expression if if date contains absolutely no tokens
            if (TokenParser.RetrieveTokens(date).Count == 0 /* Don't attempt to evaluate a Date-only expression*/)
            {
                DateTime parsedDateTime;
                if (DateTime.TryParse(date, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsedDateTime))
                {
                    // A date-only value counts as past only once the whole day is over; for
                    // example a date of today with 23:59:59 added stays ahead of now until one
                    // second before midnight. This path does not set isWarning, so it is reported
                    // as an error.
                    if (DateTime.Compare(DateTime.Now, parsedDateTime + new TimeSpan(23, 59, 59)) > 0)
                    {
                        error = Resources.Validation_TimeoutInPast;
                        return false;
                    }
                }
                else
                {
                    error = string.Format(Resources.Validation_TimeoutInvalid, dateTimeString);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validates the concatenation of a date and the time string for use in activities that return .NET DateTimes
        /// </summary>
        /// <param name="dateTimeString">The date time string</param>
        /// <param name="error">The error message if validation fails.</param>
        /// <returns>False if concatenation is not a valid date or time or if the date is in the past (if target type is not DateTime)</returns>
        /// <remarks>This function will only validate if the date appears to be an actual date and time (not a DateTime expression).</remarks>
        public static bool ValidateDateTime(string dateTimeString, bool isInvariant, bool isUtc, bool allowPastValues, out string error, out bool isWarning)
        {
            if (isInvariant)
            {
                // Invariant values may be stored with an "I:" or "IU:" prefix; when the conversion
                // succeeds the value is re-rendered as invariant local time and the UTC flag is
                // dropped because the value is already local.
                CurrentCultureDateTime cultureDateTime = new CurrentCultureDateTime(dateTimeString, true, true);
                if (cultureDateTime.ConversionSuccessful)
                {
                    dateTimeString = cultureDateTime.LocalTime.ToString(CultureInfo.InvariantCulture);
                    isUtc = false;
                }
                if (!String.IsNullOrEmpty(dateTimeString))
                {
                    // "IU:" is tested after "I:", and since "IU:" does not start with "I:" both
                    // prefixes are stripped correctly; swapping the order would not change the
                    // result.
                    if (dateTimeString.StartsWith("I:"))
                    {
                        dateTimeString = dateTimeString.Substring(2);
                    }
                    else if (dateTimeString.StartsWith("IU:"))
                    {
                        dateTimeString = dateTimeString.Substring(3);
                    }									
                }
            }

            error = string.Empty;
            isWarning = false;

            if (!TokenParser.HasTokens(dateTimeString))
            {
                CultureInfo cultureInfo = isInvariant ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture;
                // The style decides how a value with no zone is read: as UTC or as local time,
                // matching the clock used for the past check below.
                DateTimeStyles dateTimeStyles = (isUtc ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal);
                dateTimeStyles |= DateTimeStyles.AllowWhiteSpaces;

                DateTime parsedDateTime;
                if (DateTime.TryParse(dateTimeString, cultureInfo, dateTimeStyles, out parsedDateTime))
                {
                    if( !allowPastValues )
                    {
                        DateTime now = isUtc ? DateTime.UtcNow : DateTime.Now;
                        if (DateTime.Compare(now, parsedDateTime) > 0)
                        {
                            error = Resources.Validation_TimeoutInPast;
                            isWarning = true;
                            return false;
                        }
                    }
                }
                else
                {
                    error = string.Format(Resources.Validation_TimeoutInvalid, dateTimeString);
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Validates an activity name.
        /// </summary>
        public static bool ValidateActivityName(string displayName, StringBuilder errors, bool isRootActivity = false)
        {
            // Up to 100 characters are allowed; the message receives the excess, for example 3 for
            // a 103-character name.
            if (displayName.Length > 100)
            {
                errors.AppendLine(string.Format(WorkflowErrors.ActivityNameTooLong,displayName.Length - 100));
            }
            if (!displayName.HasAlphaNumericCharacters())
            {
                errors.AppendLine(string.Format(WorkflowErrors.ActivityNameMustHaveAlphaNumericCharacters));
            }
            if (isRootActivity)
            {
                if (displayName.HasInvalidFileCharacters())
                {
                    errors.AppendLine(WorkflowErrors.ActivityNameHasInvalidFileChars);
                }
            }
            // The result depends on the whole builder, so text already in errors before the call
            // also makes this return false.
            if (errors.Length > 0)
                return false;
            return true;
        }

    }
}
