-- MariaDB schema of the push service: the database and user of connStr (Web.config) and its tables.
CREATE DATABASE IF NOT EXISTS backend CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
GRANT ALL ON backend.* TO 'backend'@'127.0.0.1';
USE backend;
-- Devices, written by PutInfo.aspx.
CREATE TABLE IF NOT EXISTS Equipment (UDID VARCHAR(64), MODEL VARCHAR(64), Region VARCHAR(64));
-- One row per push sent by PostInfo.aspx.
CREATE TABLE IF NOT EXISTS SendInfo (UDIDS VARCHAR(64), Contents TEXT);
