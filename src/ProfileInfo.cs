/*
 * Plain data holder for a player's profile, club membership and play statistics, with public
 * fields and no behaviour.
 */
using UnityEngine;

public class ProfileInfo
{
	public string userId, name, favourite_area, favourite_car;

	public int overall_rank, country_rank;
	
	public int current_xp;
	
	public string[] badges;
	
	public string join_date, last_online, avatar_url;
	
	public string country;
	
	public bool no_club, is_online;
	
	public string club_name;
	public int club_rank, club_members_count;
	public string club_image_url;
	
	public int like_count, multi_cones, cars_owned;
	public int days_played, friends_count;
	
	public int[] game_result;
	
	public int rating_count;
	public double rating;
	
	public string error;
}
