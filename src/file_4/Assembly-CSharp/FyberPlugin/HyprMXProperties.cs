/*
 * Declares six enums of user attributes: connection type, education, ethnicity, gender, marital
 * status and sexual orientation, with no explicit values.
 */
using System.Runtime.CompilerServices;

namespace FyberPlugin
{
	public enum UserConnection
	{
		wifi,
		three_g
	}


	/// <summary>
	/// The members take implicit integer values by position, so `other` is zero here but last in
	/// UserEthnicity and UserGender.
	/// </summary>
	public enum UserEducation
	{
		other,
		none,
		high_school,
		in_college,
		some_college,
		associates,
		bachelors,
		masters,
		doctorate
	}


	public enum UserEthnicity
	{
		asian,
		black,
		hispanic,
		indian,
		middle_eastern,
		native_american,
		pacific_islander,
		white,
		other
	}


	public enum UserGender
	{
		male,
		female,
		other
	}


	public enum UserMaritalStatus
	{
		single,
		relationship,
		married,
		divorced,
		engaged
	}


	public enum UserSexualOrientation
	{
		straight,
		bisexual,
		gay,
		unknown
	}
}
