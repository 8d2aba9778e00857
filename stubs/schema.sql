-- SQL Server stand-in (not SQL Server): the outside systems' tables that this project's SQL reads,
-- with only the columns it uses. SQL Server database D with schema S is the PostgreSQL schema "d__s".

-- The T-SQL functions that the project's SQL calls.
create function public.dateadd(part text, n double precision, d timestamp) returns timestamp
  language sql immutable as $$ select d + n * ('1 ' || part)::interval $$;
create function public.datepart(part text, d timestamp) returns int language sql immutable as $$
  select cast(case part
    when 'week' then floor((extract(doy from d) - 1 + extract(dow from date_trunc('year', d))) / 7) + 1
    when 'weekday' then extract(dow from d) + 1
    when 'dayofyear' then extract(doy from d)
    else date_part(part, d) end as int) $$;
create function public.datediff(part text, a timestamp, b timestamp) returns int language sql immutable as $$
  select cast(case part
    when 'year' then extract(year from b) - extract(year from a)
    when 'month' then (extract(year from b) - extract(year from a)) * 12 + extract(month from b) - extract(month from a)
    when 'day' then b::date - a::date
    when 'week' then (b::date - extract(dow from b)::int - (a::date - extract(dow from a)::int)) / 7
    when 'hour' then extract(epoch from date_trunc('hour', b) - date_trunc('hour', a)) / 3600
    when 'minute' then extract(epoch from date_trunc('minute', b) - date_trunc('minute', a)) / 60
    else extract(epoch from date_trunc('second', b) - date_trunc('second', a)) end as int) $$;
create function public.year(d timestamp) returns int language sql immutable as $$ select cast(extract(year from d) as int) $$;
create function public.month(d timestamp) returns int language sql immutable as $$ select cast(extract(month from d) as int) $$;
create function public.day(d timestamp) returns int language sql immutable as $$ select cast(extract(day from d) as int) $$;
create function public.getdate() returns timestamp language sql stable as $$ select localtimestamp $$;

-- SDS: the live database and its two reporting archives have the same tables.
do $$
declare db text;
begin
  foreach db in array array['sds', 'sdsreportingcurrent', 'sdsreportingprevious'] loop
    execute format('create schema %I', db || '__dbo');
    execute format('create schema %I', db || '__slip');
    execute format('create schema %I', db || '__ecash');
    execute format('create schema %I', db || '__asset');
    execute format('create schema %I', db || '__accounting');
    execute format('create table %I.slip_reference (slpr_id int, slpx_id int, slpt_id int, is_non_slip int,
      slpr_transaction_date timestamp, slpr_acnf_number varchar(50), slpr_slot_description varchar(200), slpx_created_ts timestamp)', db || '__slip');
    execute format('create table %I.jackpot (slpr_id int, jpty_id int, jkpt_hpjp_amount_rounded bigint, jkpt_net_amount bigint)', db || '__slip');
    execute format('create table %I.jackpot_type (jpty_id int, jpty_flag_description varchar(100))', db || '__slip');
    execute format('create table %I."transaction" (slpr_id int, slpx_id int, stsf_id int)', db || '__slip');
    execute format('create table %I.account_trans_type (acnt_trans_type_id int, acnt_trans_type_desc varchar(100))', db || '__ecash');
    execute format('create table %I.account_trans (atrn_trans_type_id int, atrn_created_ts timestamp, atrn_src_location varchar(50), atrn_trans_amt bigint)', db || '__ecash');
    execute format('create table %I.asset_configuration (acnf_id int, acnf_number varchar(50), acnf_created_ts timestamp)', db || '__asset');
    execute format('create table %I.asset_configuration_option (acnf_id int, type_desc varchar(200))', db || '__asset');
    execute format('create table %I.meter_value_rollup (mvr_nast_id int, mvr_ptyp_id int, mvr_gday_date date, mvr_wins_val bigint)', db || '__accounting');
    execute format('create table %I.asset_configuration (acfg_named_asset_id int, acfg_is_latest int)', db || '__accounting');
    execute format('create table %I.period_type (ptyp_id int)', db || '__accounting');
    execute format('create table %I.view_physically_drp_slots_gameday (gday_nast_id int, gday_date date)', db || '__accounting');
    execute format('create table %I.hourly_report (hr_date_time timestamp, hr_bets_val int, hr_wins_val int, hr_hp_jackpot_val int, hr_hp_prog_jackpot_val int)', db || '__accounting');
  end loop;
end $$;

-- CMP: players, their cards, groups and rated play.
create schema cmp__dbo;
create table cmp__dbo.player (player_id int, sds_acct_no varchar(20), casino_code varchar(10), title varchar(10),
  initials varchar(10), first_name varchar(50), last_name varchar(50), id_number varchar(20), passport_number varchar(20),
  gender varchar(1), card_tier varchar(20), tier_level varchar(20), sms_consent int, email_consent int,
  contact_tel varchar(30), email_address varchar(100), birth_date timestamp, signup_date timestamp, anniversary_date timestamp,
  is_banned int, is_self_banned int, is_inactive int, casino_points bigint, leisure_points bigint);
create table cmp__dbo.card (card_no varchar(20), player_id int, expiry_date timestamp, card_status varchar(20), is_lost_stolen int);
create table cmp__dbo.player_group (player_id int, group_id int);
create table cmp__dbo.rated_play (player_id int, gaming_date date, area_code varchar(10), game_type varchar(1),
  points int, adjusted_points int, bonus_points int, ti numeric(19,4), td numeric(19,4), th numeric(19,4));

-- The promotions database behind the linked server.
create schema promotions__dbo;
create table promotions__dbo.segmentation_result (promotion_trigger_header_tx_id bigint, acct_no varchar(20));
