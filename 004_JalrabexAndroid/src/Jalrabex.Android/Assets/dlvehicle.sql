-- Sample vehicle-to-module data for Jalrabex: electronic modules of the cars in ACES.sql (a NULL ID matches any vehicle).
CREATE TABLE _VEHICLE_MODULE_LIST_(VehicleId INTEGER, VehicleToBedConfigId INTEGER, VehicleToBodyStyleConfigId INTEGER, VehicleToBrakeConfigId INTEGER, VehicleToDriveTypeId INTEGER, VehicleToEngineConfigId INTEGER, VehicleToMfrBodyCodeId INTEGER, VehicleToSpringTypeId INTEGER, VehicleToSteeringConfigId INTEGER, VehicleToTransmissionId INTEGER, VehicleToWheelbaseId INTEGER, Modules TEXT, VehicleVars TEXT, Comments TEXT);
INSERT INTO _VEHICLE_MODULE_LIST_(VehicleId,VehicleToDriveTypeId,VehicleToEngineConfigId,Modules,Comments) VALUES
(1001,NULL,NULL,'ECM,ABS,SRS,BCM,IPC,EPS','2015 Toyota Camry LE 2.5L'),
(NULL,NULL,15002,'ECM,ABS,SRS,BCM,IPC,EPS,HVAC,NAV','2015 Toyota Camry XLE 2.5L, matched by engine only'),
(NULL,NULL,15003,'ECM,ABS,SRS,BCM,IPC,EPS,HVAC,NAV,BSM','2015 Toyota Camry XLE 3.5L V6, matched by engine only'),
(1003,NULL,NULL,'PCM,VSA,SRS,EPS,MICU,GAUGE','2015 Honda Civic LX 1.8L'),
(1004,NULL,NULL,'ECM,ABS,SRS,BCM,IPC,EPS,TPMS','2016 Toyota Camry SE 2.5L'),
(1005,NULL,NULL,'PCM,VSA,SRS,EPS,MICU,GAUGE,HVAC,AUDIO','2016 Honda Accord EX 2.4L'),
(1006,NULL,NULL,'PCM,ABS,RCM,BCM,IPC,PSCM,APIM,GWM','2016 Ford F-150 XLT 3.5L EcoBoost'),
(NULL,14006,NULL,'4X4M','F-150 4WD drive type adds the 4x4 control module');
