-- Config tables read by GameData. Build: sqlite3 Archery_config.sqlite < Archery_config.sql
-- Archery_config.db is that file packed with: xz --format=lzma -k -c Archery_config.sqlite

CREATE TABLE signconfig (day INTEGER PRIMARY KEY, coin INTEGER);
INSERT INTO signconfig VALUES (1, 20);
INSERT INTO signconfig VALUES (2, 30);
INSERT INTO signconfig VALUES (3, 40);
INSERT INTO signconfig VALUES (4, 50);
INSERT INTO signconfig VALUES (5, 60);
INSERT INTO signconfig VALUES (6, 80);
INSERT INTO signconfig VALUES (7, 100);

CREATE TABLE bowconfig (id INTEGER PRIMARY KEY, name TEXT, power REAL, price INTEGER, "desc" TEXT);
INSERT INTO bowconfig VALUES (1, 'Wooden Bow', 100.0, 0, 'A simple starter bow.');
INSERT INTO bowconfig VALUES (2, 'Hunter Bow', 110.0, 500, 'A little more power.');
INSERT INTO bowconfig VALUES (3, 'Recurve Bow', 120.0, 1500, 'Strong and steady.');
INSERT INTO bowconfig VALUES (4, 'Compound Bow', 130.0, 3000, 'The most powerful bow.');

CREATE TABLE arrowconfig (id INTEGER PRIMARY KEY, name TEXT, defend REAL, price INTEGER, "desc" TEXT);
INSERT INTO arrowconfig VALUES (1, 'Wood Arrow', 0.0, 0, 'A basic arrow.');
INSERT INTO arrowconfig VALUES (2, 'Iron Arrow', 0.5, 300, 'Resists a little wind.');
INSERT INTO arrowconfig VALUES (3, 'Steel Arrow', 1.0, 800, 'Resists some wind.');
INSERT INTO arrowconfig VALUES (4, 'Carbon Arrow', 1.5, 1500, 'Resists more wind.');
INSERT INTO arrowconfig VALUES (5, 'Gold Arrow', 2.0, 2500, 'Resists strong wind.');
INSERT INTO arrowconfig VALUES (6, 'Dragon Arrow', 2.5, 4000, 'Barely feels the wind.');

CREATE TABLE heroconfig (id INTEGER PRIMARY KEY, name TEXT, price INTEGER);
INSERT INTO heroconfig VALUES (1, 'Robin', 0);
INSERT INTO heroconfig VALUES (2, 'Diana', 2000);

CREATE TABLE levelconfig (id INTEGER PRIMARY KEY, windmin REAL, windmax REAL, arrownum INTEGER,
    taskonescore INTEGER, tasktwoscore INTEGER, taskthreescore INTEGER, movespeed INTEGER,
    jianbatype INTEGER, jianbadistance REAL, tip TEXT, hspeed REAL);
INSERT INTO levelconfig VALUES (1, 0.0, 0.0, 3, 15, 20, 25, 25, 1, 20.0, 'Drag to draw the bow, release to shoot.', 1.0);
INSERT INTO levelconfig VALUES (2, 0.0, 0.0, 4, 20, 27, 34, 25, 1, 25.0, 'Aim for the yellow centre.', 1.1);
INSERT INTO levelconfig VALUES (3, 0.5, 1.5, 4, 20, 28, 35, 30, 2, 30.0, 'The target moves. Lead your shot.', 1.2);
INSERT INTO levelconfig VALUES (4, 1.0, 2.0, 5, 25, 35, 44, 30, 1, 35.0, 'Watch the wind arrow and aim against it.', 1.3);
INSERT INTO levelconfig VALUES (5, 1.0, 2.5, 5, 25, 36, 45, 35, 4, 40.0, 'Wait for the target to stop.', 1.4);
INSERT INTO levelconfig VALUES (6, 1.5, 3.0, 6, 30, 42, 54, 40, 5, 50.0, 'The farthest target. Take your time.', 1.5);

CREATE TABLE missionconfig (id INTEGER PRIMARY KEY, name TEXT, "desc" TEXT, reward INTEGER, time INTEGER);
INSERT INTO missionconfig VALUES (1, 'Warm Up', 'Practise at the range for 5 minutes.', 100, 300);
INSERT INTO missionconfig VALUES (2, 'Target Drill', 'Train your aim for 10 minutes.', 200, 600);
INSERT INTO missionconfig VALUES (3, 'Long Range', 'Shoot far targets for 30 minutes.', 300, 1800);
INSERT INTO missionconfig VALUES (4, 'Master Archer', 'Train with the master for an hour.', 400, 3600);
