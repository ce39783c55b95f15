/*
 * Enums for user profile attributes: gender, education level and ethnicity.
 */
namespace FyberPlugin
{
		public enum UserGender {
				male, female, other
		}

		public enum UserEducation {
				/// <summary>
				/// Education values carry explicit integers, from 0 for other to 8 for doctorate.
				/// </summary>
				other = 0,
				none = 1,
				high_school = 2,
				in_college = 3,
				some_college = 4,
				associates = 5,
				bachelors = 6,
				masters = 7,
				doctorate = 8
		}
		
		public enum UserEthnicity {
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

}
