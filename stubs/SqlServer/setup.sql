-- What PostgreSQL can be given of T-SQL, for the SQL Server stand-in: case-insensitive strings,
-- + on strings, the date functions with a date-part word, GETDATE and SCOPE_IDENTITY, REPLACE
-- with an int, and 0/1 taken for BIT (boolean) values.
CREATE EXTENSION IF NOT EXISTS citext;
UPDATE pg_cast SET castcontext = 'i' WHERE castsource = 'int4'::regtype AND casttarget = 'bool'::regtype;

CREATE OR REPLACE FUNCTION tsql_concat(a text, b text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT a || b';
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
    CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = tsql_concat);
  END IF;
END $$;

CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp LANGUAGE sql STABLE AS 'SELECT localtimestamp(3)';
CREATE OR REPLACE FUNCTION scope_identity() RETURNS bigint LANGUAGE sql VOLATILE AS 'SELECT lastval()';
CREATE OR REPLACE FUNCTION replace(s text, f text, r integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT replace(s, f, r::text)';

CREATE OR REPLACE FUNCTION datepart(part text, d timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE lower(part)
    WHEN 'yy' THEN extract(year FROM d) WHEN 'yyyy' THEN extract(year FROM d) WHEN 'year' THEN extract(year FROM d)
    WHEN 'mm' THEN extract(month FROM d) WHEN 'm' THEN extract(month FROM d) WHEN 'month' THEN extract(month FROM d)
    WHEN 'dd' THEN extract(day FROM d) WHEN 'd' THEN extract(day FROM d) WHEN 'day' THEN extract(day FROM d)
    WHEN 'dw' THEN extract(dow FROM d) + 1 WHEN 'weekday' THEN extract(dow FROM d) + 1
    WHEN 'hh' THEN extract(hour FROM d) WHEN 'hour' THEN extract(hour FROM d)
    WHEN 'mi' THEN extract(minute FROM d) WHEN 'n' THEN extract(minute FROM d) WHEN 'minute' THEN extract(minute FROM d)
    WHEN 'ss' THEN floor(extract(second FROM d)) WHEN 's' THEN floor(extract(second FROM d)) WHEN 'second' THEN floor(extract(second FROM d))
  END::integer $$;

CREATE OR REPLACE FUNCTION datename(part text, d timestamp) RETURNS text LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE lower(part)
    WHEN 'weekday' THEN trim(to_char(d, 'Day')) WHEN 'dw' THEN trim(to_char(d, 'Day'))
    WHEN 'month' THEN trim(to_char(d, 'Month')) WHEN 'mm' THEN trim(to_char(d, 'Month'))
    ELSE datepart(part, d)::text
  END $$;

-- The number of date-part boundaries crossed from a to b, as T-SQL counts them.
CREATE OR REPLACE FUNCTION datediff(part text, a timestamp, b timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE
    WHEN lower(part) IN ('yy', 'yyyy', 'year') THEN extract(year FROM b) - extract(year FROM a)
    WHEN lower(part) IN ('mm', 'm', 'month') THEN (extract(year FROM b) - extract(year FROM a)) * 12 + extract(month FROM b) - extract(month FROM a)
    WHEN lower(part) IN ('dd', 'd', 'day') THEN b::date - a::date
    WHEN lower(part) IN ('hh', 'hour') THEN extract(epoch FROM date_trunc('hour', b) - date_trunc('hour', a)) / 3600
    WHEN lower(part) IN ('mi', 'n', 'minute') THEN extract(epoch FROM date_trunc('minute', b) - date_trunc('minute', a)) / 60
    WHEN lower(part) IN ('ss', 's', 'second') THEN extract(epoch FROM date_trunc('second', b) - date_trunc('second', a))
  END::integer $$;
